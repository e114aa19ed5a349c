using DeviceManage.Interface;

namespace DeviceManage
{
    /// <summary>
    /// The filter DeviceController starts with: every device that was read lets through; only a
    /// missing one is refused.
    /// </summary>
    public class BaseDeviceFilter : IDeviceFilter
    {
        public bool IsAllowedToConnect<T>(T deviceInfo)
        {
            return deviceInfo != null;
        }
    }
}
