using System;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.MediaLibrary.Helper
{
    public static class UriExtensions
    {
        /// <summary>
        /// How the thumbnail of the file at the URI is extracted: a file on a local disk out of
        /// process (a broken file can't take the program down); a file on a share or a device, whose
        /// content is fetched anyway, in process.
        /// </summary>
        public static ThumbnailExtraction GetThumbnailExtractionMode(this Uri uri)
        {
            return uri != null && uri.IsFile && !uri.IsUnc ? ThumbnailExtraction.Normal : ThumbnailExtraction.Extract;
        }
    }
}
