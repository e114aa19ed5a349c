namespace BackItUp.Modules.Backup
{
    /// <summary>
    /// The guide's fourth operation level of the backup; 0 for none.
    /// </summary>
    public enum BackupOperationLevelFour
    {
        None = 0
    }
}
