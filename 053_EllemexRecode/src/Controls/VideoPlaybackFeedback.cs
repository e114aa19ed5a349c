namespace Ellemex.Recode.Controls
{
    /// <summary>
    /// - An enumeration includes the feedback from video playback
    /// </summary>
    public enum VideoPlaybackFeedback
    {
        /// <summary>
        /// Undefined is 0, meaning no feedback yet.
        /// </summary>
        Undefined,
        Play,
        Pause,
        FastBackward,
        FastForward,
        SlowBackward,
        SlowForward,
        Stopped,
        UserOperationUnavailable,
    };
}
