namespace MediaController.PlayTo
{
    /// <summary>
    /// These are explicit ints. Keep existing values stable if they are stored or compared, and add
    /// new actions at the end.
    /// </summary>
    public enum DLNAControllerActionType : int
    {
        None = 0,
        Play = 1,
        Stop = 2,
        Pause = 3,
        Seek = 4,
        SetSpeed = 5,
        SetFileUri = 6,
        SetTimeline = 7,
        SetVirtualUri = 8,
        SetVolume = 9,
        SetMute = 10,
        UpdateCapabilities = 11,
        UpdatePlaybackSpeed = 12,
        UpdatePosition = 13,
        UpdateMediaDuration = 14,
        UpdateMediaInfo = 15,
        UpdatePlaybackState = 16,
        /// <summary>
        /// A DeadManCheck action has no matching method on IPlayToDeviceController.
        /// </summary>
        DeadManCheck = 17,
        PlayPlaylistItem = 18,
        GetPlaylistEditor = 19,
        UpdateVolume = 20,
        UpdateMute = 21,
        Exit = 22,
        SelectedDeviceVanished = 23,
        Previous = 24,
        Next = 25,
        SetPlayMode = 26,
        // The hub's player names it (an action that reports an error and ends no session): after the last.
        Error = 27
    }
}
