using System;
using System.Collections.Generic;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Gives the thumbnails of media objects as files.
    /// </summary>
    public interface IGlobalThumbnailProvider : IThumbnailProviderBase
    {
        IMediaPath GetThumbnail(MediaObjectId sourceId, ThumbnailSize size, DateTime fileModificationTime, GmdsUpdate updateMode, ThumbnailExtraction extractionMode);

        /// <summary>
        /// Where the thumbnails of the sizes are stored, whether they exist or not.
        /// </summary>
        IEnumerable<IMediaPath> GetThumbnailPaths(MediaObjectId sourceId, IEnumerable<ThumbnailSize> sizes);

        /// <summary>
        /// Takes thumbnails written by another program as current for the modification time.
        /// </summary>
        bool ThumbnailsUpdatedFromOutside(MediaObjectId sourceId, DateTime fileModificationTimeUtc);
    }
}
