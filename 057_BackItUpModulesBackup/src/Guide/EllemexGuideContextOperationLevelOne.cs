namespace BackItUp.Modules.Backup.Controls
{
    /// <summary>
    /// The guide's first operation level of the online storage dialogs (numbers of this build's own).
    /// </summary>
    public enum EllemexGuideContextOperationLevelOne
    {
        USE_STORAGE = 1
    }
}
