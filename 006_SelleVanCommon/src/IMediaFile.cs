using System.Collections.Generic;

namespace SelleVan.Common
{
    /// <summary>
    /// A media file: its path, type and streams.
    /// </summary>
    public interface IMediaFile
    {
        string FilePath { get; set; }
        VMDMimeType MimeType { get; set; }
        IEnumerable<IMediaStream> MediaSteams { get; set; }
    }
}
