using System;
using Ellemex.Framework.SmmBasics;

namespace Ellemex.DeviceMonitorLib
{
    /// <summary>Provides data for the <see cref="DeviceWatcher.DeviceChanged"/> event.</summary>
    public class DeviceChangedEventArgs : EventArgs
    {
        /// <summary>Gets or sets the device state.</summary>
        public DeviceConnectorLib.NMDevS_EVENT_TYPE DeviceState { get; set; }

        /// <summary>Gets or sets the name of the device.</summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Serial number of the device as reported in the event context. May be null when the
        /// device connector supplies none, since it is read with an "as string" cast.
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary> Gets or sets the root URI of the device. </summary>
        public Uri DeviceUri { get; set; }

        /// <summary> Gets or sets the volume URI of the device. This is the root path for all data related to the device. </summary>
        public Uri DeviceVolumeUri { get; set; }

        /// <summary>Gets or sets whether this device was connected before the application started </summary>
        public bool IsConnectedAtStartup { get; set; }
    }
}
