namespace BackItUp.Modules.Backup
{
    /// <summary>
    /// The guide's screens of the file backup (numbers of this build's own).
    /// </summary>
    public enum EllemexGuide_ScreenEnum
    {
        FileBackupTargetSelectionScreen = 1
    }
}
