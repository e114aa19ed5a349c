namespace PlaybackLibrary
{
    /// <summary>
    /// Why the last playback could not start or stopped.
    /// </summary>
    public enum PlaybackErrorCode
    {
        Success,
        IOException,
        RegionCodeError,
        CopyProtected,
        UnknownError
    }
}
