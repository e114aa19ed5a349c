namespace NetworkFileTransferLibrary
{
    /// <summary>
    /// The kind of transfer task the factory builds.
    /// </summary>
    /// <remarks>
    /// DownloadIBDFile is the name the App Store plug-in starts its downloads with.
    /// </remarks>
    public enum TaskType
    {
        Download,
        DownloadIBDFile = Download
    }
}
