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
        // 040's names of the same steps.
        Segement = ObjectStep,
        Effects = EffectStep,
        // 040's other step.
        FillinZoom = 2,
        Normal = 3,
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
        Custom,
        // 040's name of the same value.
        User = Custom,
        Middle = Medium,
        // 040's other heights.
        Min = 4,
        ExtraSmall = 5,
        CollapsedHeight = 6,
        Mute = 7,
        None = 8,
        Auto = 9,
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
        ThumbnailsFilmstrip,
        // 040's names of the same modes.
        None = ThumbnailsNone,
        Beginning = ThumbnailsBegining,
        BeginningEnd = ThumbnailsBoth,
        FilmStrip = ThumbnailsFilmstrip,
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
        ShowEnvelope,
        // 040's names of the same modes.
        Nothing = ShowNothing,
        Waveform = ShowWaveform,
        Envelope = ShowEnvelope,
    }
}
