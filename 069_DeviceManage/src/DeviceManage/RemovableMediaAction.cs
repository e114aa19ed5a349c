namespace DeviceManage
{
    /// <summary>
    /// What happened to a removable medium between two readings.
    /// </summary>
    public enum RemovableMediaAction
    {
        Null,
        Connect,
        Remove
    }
}
