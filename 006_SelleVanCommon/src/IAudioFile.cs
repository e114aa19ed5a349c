using System.Collections.Generic;

namespace SelleVan.Common
{
    /// <summary>
    /// A music file's tags.
    /// </summary>
    public interface IAudioFile : IMediaFile
    {
        string Artist { get; set; }
        string Album { get; set; }
        string Genre { get; set; }
    }
}
