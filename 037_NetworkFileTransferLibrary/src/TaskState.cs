namespace NetworkFileTransferLibrary
{
    /// <summary>
    /// The state of a transfer task. It is stored by name in the task's config file.
    /// </summary>
    /// <remarks>
    /// Created, Downloading and Completed are the names the App Store plug-in reads for
    /// NotStarted, InProgress and Finished.
    /// </remarks>
    public enum TaskState
    {
        NotStarted,
        Created = NotStarted,
        InProgress,
        Downloading = InProgress,
        Paused,
        Stopped,
        Finished,
        Completed = Finished,
        Failed,
        NoNetConnectionAvailable,
        NotEnoughSpace
    }
}
