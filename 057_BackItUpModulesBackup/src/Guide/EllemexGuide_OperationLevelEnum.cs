namespace BackItUp.Modules.Backup
{
    /// <summary>
    /// The guide's operation levels of the file backup's target step (the ids the guide engine is
    /// handed; their numbers are this build's own, the guide engine being a stand-in).
    /// </summary>
    public enum EllemexGuide_OperationLevelEnum
    {
        OperationLevel1_FileBackup = 1,
        OperationLevel2_FileBackupTargetSelection = 2,
        OperationLevel3_BrowseDefaultValues = 3,
        OperationLevel4_DefaultValues = 4
    }
}
