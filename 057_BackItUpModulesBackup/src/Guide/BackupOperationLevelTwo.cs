namespace BackItUp.Modules.Backup
{
    /// <summary>
    /// The guide's second operation level of the backup; 0 for none.
    /// </summary>
    public enum BackupOperationLevelTwo
    {
        None = 0
    }
}
