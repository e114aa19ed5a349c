namespace Elnolin.Features.Playback
{
    /// <summary>
    /// Why playback could not start (PlaybackStart*) or stopped while running (PlaybackRunning*).
    /// NoError is the default value of 0.
    /// </summary>
    public enum PlaybackError
    {
        NoError = 0,
        PlaybackStartFileLocked,
        PlaybackStartAccessDenied,
        PlaybackStartFileCorrupt,
        PlaybackStartNoAudioDevice,
        PlaybackStartUnknown,
        PlaybackRunningFileCorrupt,
        PlaybackNeedsPlayToSlideshowLicense
    }
}
