namespace BackItUp.Infrastructure.EllemexAPIWrapper
{
    /// <summary>The third level of an in-product tracking context (the action on the page).</summary>
    public enum OperationLevelThreeType
    {
        None,
        MobileBackupConnected_DefineBackupDir,
        MobileBackupConnected_OpenBackups
    }
}
