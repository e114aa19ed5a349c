using System;
using DeviceManage.Model;

namespace DeviceManage.Interface
{
    /// <summary>
    /// Source of volume arrival and removal notices (the host's device-change messages), handed
    /// to DeviceController.RegisterDeviceNotifier.
    /// </summary>
    public interface IDeviceNotifier
    {
        event EventHandler<NotifiedVolumeInfo> OnVolumeArrived;
        event EventHandler<NotifiedVolumeInfo> OnVolumeRemoved;
    }
}
