namespace BIUCore.Error
{
    /// <summary>
    /// The result of a job or engine call. Success is 0 under each name that callers use for it.
    /// </summary>
    public enum ErrorCode
    {
        E_SUCCESS = 0,
        CODE_OK = E_SUCCESS,
        OK = E_SUCCESS,
        NoError = E_SUCCESS,
        Successful = E_SUCCESS,
        JobSuccessful = E_SUCCESS,
        None = E_SUCCESS,
        ERR_OK = E_SUCCESS,
        Success = E_SUCCESS,
        ERR_SUCCESS = E_SUCCESS,
        JobInstall,
        ERR_USER_ABORT,
        Cancelled = ERR_USER_ABORT,
        PipelineOrderWasCanceled,
        ExceptionHasHappeneed,
        SourceFolderNotFound,
        TargetFolderNotFound,
        BACKUP_ACCESS_DENIED,
        CLOUD_SPACE_FULL,
        UNSUPPORTED_MILLENIA_DISC,
        ERR_BACKUP_SUCCESS_REMOTE_CLEAR_SURPLUSVERSION,
        ERR_WRITE_EVENT_TO_EVENT_VIEWER,
        E_CatalogLoad_BadFormat,
        Backup_Tape_CatalogLoad_NotSupport,
        PartialSuccess,
        NetworkNotConnected,
        E_FAIL
    }
}
