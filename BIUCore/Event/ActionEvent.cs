namespace BIUCore.Event
{
    /// <summary>
    /// What a running job (an optical-disc backup above all) tells the user or asks.
    /// </summary>
    public enum ActionEvent
    {
        WAIT_CD_BEGIN,
        WAIT_CD_END,
        WAIT_DVD_BEGIN,
        WAIT_DVD_END,
        CONFIRM_ERASE,
        IGNORE_DISC_WARNING,
        CLOSE_DIALOG,
        COMMON_DIALOG,
        SHOW_NOT_ENOUGH_SPACE_DIALOG,
        MISSING_BACKUP_TARGET,
        MULTISESSION_NOT_SUPPORTED,
        DISPLAY_MULTISESSION_NOT_SUPPORTED
    }
}
