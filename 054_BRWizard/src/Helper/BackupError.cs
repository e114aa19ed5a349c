namespace BRWizard.Helper
{
    /// <summary>
    /// Why a backup or restore failed.
    /// </summary>
    public enum BackupError
    {
        None,
        General,
        AccessDenied,
        NotEnoughSpace,
        SourceNotExist,
    }
}
