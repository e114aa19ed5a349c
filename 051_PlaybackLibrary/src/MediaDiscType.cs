namespace PlaybackLibrary
{
    /// <summary>
    /// The kind of disc a playback is started for.
    /// </summary>
    public enum MediaDiscType
    {
        Dvd,
        BluRay
    }
}
