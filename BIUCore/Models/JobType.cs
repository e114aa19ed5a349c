namespace BIUCore.Models
{
    /// <summary>
    /// The kind of a job. The other spellings of a kind are the same value under the names other
    /// callers use.
    /// </summary>
    public enum JobType
    {
        Backup,
        ODDBackupJob,
        Burning,
        Sync,
        Mirror,
        Restore,
        RestoreAutomation,
        LiveAutomation,
        Mobile,
        Transfer,
        BACKUP = Backup,
        BackupJob = Backup,
        FileBackup = Backup,
        SYNC = Sync,
        SyncJob = Sync,
        Synchronization = Sync,
        MobileBackup = Mobile,
        MobileBackupJob = Mobile,
        MobileJob = Mobile
    }
}
