namespace PlaybackLibrary
{
    /// <summary>
    /// The events a disc player reports to its builder.
    /// </summary>
    public enum PlaybackEventCode
    {
        Play,
        Pause,
        Stop,
        Complete,
        TitleChanged,
        ChapterStart,
        SignalUpdate,
        NumberOfAnglesChanged,
        Ejected,
        ErrorRead,
        ErrorUnknown,
        CopyProtection,
        CPRMLicenseDialog
    }
}
