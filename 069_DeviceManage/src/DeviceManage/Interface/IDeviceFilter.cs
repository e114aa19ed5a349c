namespace DeviceManage.Interface
{
    /// <summary>
    /// Decides which detected devices (disks, optical drives) are listed.
    /// </summary>
    public interface IDeviceFilter
    {
        bool IsAllowedToConnect<T>(T deviceInfo);
    }
}
