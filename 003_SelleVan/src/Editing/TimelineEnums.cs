namespace SelleVan.Editing
{
    /// <summary>
    /// Specifies the step to use when entering track elements
    /// </summary>
    public enum TrackStep
    {
        ObjectStep,
        EffectStep,
        MotiongTracking = ObjectStep,
        SegmentStep = ObjectStep,
    }

    /// <summary>
    /// This enum defines the heights of the tracks.
    /// </summary>
    public enum TrackHeight
    {
        Small,
        Medium,
        Large,
        /// <summary>
        /// Custom falls outside the Small, Medium and Large presets.
        /// </summary>
        Custom
    }

    /// <summary>
    /// Specifies how to display thumbnails.
    /// </summary>
    public enum TrackVideoViewMode
    {
        /// <summary>
        /// ThumbnailsNone is first, so it is the default view mode.
        /// </summary>
        ThumbnailsNone,
        ThumbnailsBegining,
        ThumbnailsBoth,
        ThumbnailsFilmstrip
    }

    /// <summary>
    /// Specifies how to display Audio Traks.
    /// </summary>
    public enum TrackAudioViewMode
    {
        /// <summary>
        /// ShowNothing is first, so it is the default audio view.
        /// </summary>
        ShowNothing,
        ShowWaveform,
        ShowEnvelope
    }
}
