namespace SelleVan.Common
{
    /// <summary>
    /// Streams that the opened media holds.
    /// </summary>
    public enum PlaybackMediaType
    {
        IsVideo,
        IsAudio,
        IsVideoAudio
    }
}
