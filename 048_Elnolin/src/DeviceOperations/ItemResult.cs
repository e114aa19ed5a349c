namespace Elnolin.DeviceOperations
{
    /// <summary>
    /// The outcome of one item of a copy, export, import or resize. NotAvailable (the default) means
    /// the item was not processed yet.
    /// </summary>
    public enum ItemResult
    {
        NotAvailable,
        Successful,
        Overwriten,
        SuccessWithAddingFile,
        SuccessWithoutAddingFile,
        Skipped,
        SkippedByDuplicated,
        Canceled,
        Failed,
        FailedByIO,
        FailedByNameConflict,
        FailedBySourceNotExist,
        NotEnoughSpace,
        Unsupported,
        UnknownError,
        SUCCESS = Successful
    }
}
