using System;

namespace Ellemex.DeviceManagerLibrary
{
    /// <summary>
    /// Interface of device view model in general.
    /// </summary>
    public interface IDeviceInfoViewModel
    {
        /// <summary>
        /// Event fired when switching to info view of another device.
        /// </summary>
        event EventHandler CurrentDeviceItemChanged;

        /// <summary>
        /// Get current device item view model.
        /// </summary>
        IDeviceItemViewModel CurrentDeviceItemViewModel { get; }
    }

    /// <summary>
    /// Interface of view model of each device shown in device info.
    /// </summary>
    public interface IDeviceItemViewModel
    {
        /// <summary>
        /// Id of device.
        /// </summary>
        string DeviceId { get; }

        /// <summary>
        /// Device represented by this view model.
        /// </summary>
        DeviceItem Device { get; }
    }
}
