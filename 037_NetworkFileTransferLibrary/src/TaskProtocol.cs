namespace NetworkFileTransferLibrary
{
    /// <summary>
    /// The protocol of a transfer, found from the request the server path makes. It is stored by
    /// name in the task's config file.
    /// </summary>
    public enum TaskProtocol
    {
        Undefined,
        HTTP,
        FTP
    }
}
