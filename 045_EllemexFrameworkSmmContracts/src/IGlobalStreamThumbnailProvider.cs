using System;
using System.IO;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Gives the thumbnails of media objects as streams.
    /// </summary>
    public interface IGlobalStreamThumbnailProvider : IThumbnailProviderBase
    {
        void PutThumbnail(IMediaObjectId sourceId, ThumbnailSize size, DateTime fileModificationTime, Stream thumbnail);

        void Delete(IMediaObjectId sourceId);

        /// <summary>
        /// The thumbnail of the query's first size, or null.
        /// </summary>
        Stream GetThumbnailStream(IThumbnailQuery query);
    }
}
