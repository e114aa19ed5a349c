namespace MediaController
{
    /// <summary>
    /// What the hub's player hands to the play-to controller with a file or playlist, in the place of
    /// its number of attempts.
    /// </summary>
    public static class MediaControllerSupport
    {
        /// <summary>
        /// Enqueue for a device that can seek: no file states the number, so one attempt.
        /// </summary>
        public const int SupportSeek = 1;
    }
}
