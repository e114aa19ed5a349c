namespace NetworkFileTransferLibrary
{
    /// <summary>
    /// The result of a transfer task, carried by <see cref="TaskCompletedEventArgs"/>.
    /// </summary>
    /// <remarks>
    /// Succeeded and ConnectionLost are the names the App Store plug-in reads for Successful and
    /// FailedToConnect.
    /// </remarks>
    public enum TaskCompletedCode
    {
        Successful,
        Succeeded = Successful,
        Failed,
        Stopped,
        FailedToConnect,
        ConnectionLost = FailedToConnect,
        NotEnoughSpace,
        FailToRename
    }
}
