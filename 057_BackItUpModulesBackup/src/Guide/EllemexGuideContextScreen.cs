namespace BackItUp.Modules.Backup.Controls
{
    /// <summary>
    /// The guide's screens of the online storage dialogs (numbers of this build's own).
    /// </summary>
    public enum EllemexGuideContextScreen
    {
        DIALOG_SIGNIN = 1
    }
}
