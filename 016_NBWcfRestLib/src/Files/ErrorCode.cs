namespace NBWcfRestLib.Files
{
    /// <summary>
    /// Result of a file service request; ErrorCodeHelper turns it into the HTTP status.
    /// </summary>
    public enum ErrorCode
    {
        OK,
        InvalidParams,
        InvalidId,
        InvalidOffest,
        Expired,
        NotFound,
        AlreadyExists,
        Forbidden,
        BadRequest,
        Busy,
        BasePathNotSet,
        TargetNoEnoughFreeSpace,
        InvalidDeviceName,
        Unknown
    }
}
