namespace BIUCore.Models
{
    /// <summary>
    /// The state of a job as the program shows it. The order is meant: the pending and running
    /// states come first (from Indexing on the job works), every state from Success on is at rest.
    /// </summary>
    public enum UIJobState
    {
        Pre_Indexing,
        Preparing,
        SchedulePending,
        ResumePending,
        CDBurningPending,
        QueuedPending,
        Indexing,
        Quoting,
        Scanning,
        Executing,
        Paused,
        Resume,
        ThrottleOn,
        SyncToUpdate,
        SyncToDownload,
        PartiallyCheck,
        Cancelling,
        Success,
        Finished,
        EntireBackupFinished,
        Getting_dest_cluster,
        Failed,
        Ignored,
        NotRun,
        NotActivated,
        Deactivated,
        SourcesChanged,
        JobStateNeedReformat,
        JobStateFileSystemNoSupported
    }
}
