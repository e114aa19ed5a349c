using System;
using System.IO;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.MediaLibrary.Helper
{
    /// <summary>
    /// Reads and stores the thumbnails of media objects in the global thumbnail provider of the
    /// library.
    /// </summary>
    public static class ThumbnailExtractor
    {
        /// <summary>
        /// The folder that keeps thumbnails as files, when a library keeps them so; null while the
        /// thumbnails live in the global thumbnail provider only (the provider's own store).
        /// </summary>
        public static ThumbnailFolder ThumbnailFolderPath { get; set; }

        /// <summary>
        /// The thumbnail of the object in the size, made as the extraction mode allows; null when
        /// there is none (or no provider).
        /// </summary>
        public static Stream GetThumbnailStreamFromSmm(IMediaObjectId mediaObjectId, ThumbnailSize size, DateTime fileModificationTime, ThumbnailExtraction extraction)
        {
            if (mediaObjectId == null) throw new ArgumentNullException("mediaObjectId");
            var provider = MediaLibrary.GlobalThumbnailProvider;
            if (provider == null)
            {
                return null;
            }
            return provider.GetThumbnailStream(new ThumbnailQuery(mediaObjectId, fileModificationTime.ToUniversalTime(), size, GmdsUpdate.Lazy, extraction));
        }

        /// <summary>
        /// Stores the stream as the object's thumbnail in the size.
        /// </summary>
        public static void PutThumbnailStream(IMediaObjectId mediaObjectId, ThumbnailSize size, DateTime fileModificationTime, Stream thumbnail)
        {
            if (mediaObjectId == null) throw new ArgumentNullException("mediaObjectId");
            if (thumbnail == null) throw new ArgumentNullException("thumbnail");
            var provider = MediaLibrary.GlobalThumbnailProvider;
            if (provider == null)
            {
                throw new InvalidOperationException("The media library has no thumbnail provider.");
            }
            provider.PutThumbnail(mediaObjectId, size, fileModificationTime.ToUniversalTime(), thumbnail);
        }
    }
}
