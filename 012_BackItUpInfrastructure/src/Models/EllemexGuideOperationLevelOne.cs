namespace BackItUp.Infrastructure.Models
{
    /// <summary>
    /// The first level of the operation a guide-tracking context reports: what the user does.
    /// </summary>
    public enum EllemexGuideOperationLevelOne
    {
        None,
        Run,
        Restore,
        Sync,
        SA
    }
}
