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
        BGRenderingState,
        // 040's names of the same events.
        Closed = MediaClosed,
        PlayFinished = 16,
        Error = MediaFailed,
        Error_Unknown = Unknown,
        TimeChanged = PositionChanged,
        DurationChanged = MediaUpdated,
        // 040's other events.
        ExportFinished = 14,
        StartTracking = 15,
    }
}
