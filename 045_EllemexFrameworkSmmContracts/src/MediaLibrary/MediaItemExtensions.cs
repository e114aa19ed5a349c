using System;

namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
    public static class MediaItemExtensions
    {
        /// <summary>
        /// The path of the item's file: the local path of a file URI, otherwise the URI as given.
        /// </summary>
        public static string FilePath(this IMediaItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            Uri uri = item.Uri;
            if (uri == null)
            {
                return null;
            }
            return uri.IsAbsoluteUri && uri.IsFile ? uri.LocalPath : uri.OriginalString;
        }
    }
}
