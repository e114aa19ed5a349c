namespace Elnolin.DeviceOperations
{
    /// <summary>
    /// The kind of file transfer a device transaction tracks.
    /// </summary>
    public enum OperationType
    {
        Export,
        Import,
        CopyToTemporary,
        CopyToDevice,
    }
}
