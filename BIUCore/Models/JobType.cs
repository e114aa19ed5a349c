namespace BIUCore.Models
{
    /// <summary>
    /// The kind of a job.
    /// </summary>
    public enum JobType
    {
        Backup,
        BACKUP,
        BackupJob,
        FileBackup,
        ODDBackupJob,
        Burning,
        Sync,
        SYNC,
        SyncJob,
        Synchronization,
        Mirror,
        Restore,
        RestoreAutomation,
        LiveAutomation,
        Mobile,
        MobileBackup,
        MobileBackupJob,
        MobileJob,
        Transfer
    }
}
