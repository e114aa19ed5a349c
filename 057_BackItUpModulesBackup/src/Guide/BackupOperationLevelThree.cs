namespace BackItUp.Modules.Backup
{
    /// <summary>
    /// The guide's third operation level of the backup; 0 for none.
    /// </summary>
    public enum BackupOperationLevelThree
    {
        None = 0
    }
}
