namespace BackItUp.Infrastructure.Models
{
    /// <summary>
    /// The second level of the operation a guide-tracking context reports: on what, or how.
    /// </summary>
    public enum EllemexGuideOperationLevelTwo
    {
        None,
        Backup,
        Run,
        RunSync,
        CancelBackup,
        Cancel
    }
}
