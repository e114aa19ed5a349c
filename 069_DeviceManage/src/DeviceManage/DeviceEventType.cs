namespace DeviceManage
{
    /// <summary>
    /// Whether a watched volume or device arrived or went away.
    /// </summary>
    public enum DeviceEventType
    {
        Connected,
        Disconnected
    }
}
