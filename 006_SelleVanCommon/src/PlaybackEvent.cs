namespace SelleVan.Common
{
    /// <summary>
    /// What a player reports through <see cref="PlaybackEventArgs"/>.
    /// </summary>
    public enum PlaybackEvent
    {
        Unknown,
        MediaOpened,
        MediaClosed,
        MediaEnded,
        MediaFailed,
        MediaUpdated,
        NotSupportedMedia,
        StateChanged,
        PositionChanged,
        Seeked,
        ImageUpdated,
        OutOfMemory,
        NotEnoughPhysicalMemory,
        BGRenderingState
    }
}
