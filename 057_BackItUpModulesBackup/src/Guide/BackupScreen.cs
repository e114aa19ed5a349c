namespace BackItUp.Modules.Backup
{
    /// <summary>
    /// The guide's screens of the backup (numbers of this build's own).
    /// </summary>
    public enum BackupScreen
    {
        OnlineStorageSelectScreen = 1
    }
}
