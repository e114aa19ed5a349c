namespace NetworkFileTransferLibrary.Download
{
    /// <summary>
    /// How one download segment ended.
    /// </summary>
    internal enum DownloadResult
    {
        Successful,
        FailedToConnect,
        Canceled,
        Failed
    }
}
