namespace BackItUp.Modules.Backup
{
    /// <summary>
    /// The guide's error contexts of the backup; 0 for none.
    /// </summary>
    public enum BackupError
    {
        None = 0
    }
}
