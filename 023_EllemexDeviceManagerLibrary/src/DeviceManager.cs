namespace Ellemex.DeviceManagerLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ellemex.DeviceMonitorLib;
    using Ellemex.Library.Diagnostics;

    /// <summary>
    /// Keeps the devices that are connected. It listens to the device watcher from its creation,
    /// adds a device item on each arrival and drops it on removal, then passes the event on, so a
    /// handler already finds an arrived device through GetConnectedDevice. The Wi-Fi transfer
    /// devices that the discovery finds, once the monitors start, arrive and leave the same way.
    /// </summary>
    public sealed class DeviceManager
    {
        /// <summary>
        /// The name of a camera's picture folder; a USB camera's picture device is addressed as
        /// DCIM://host.
        /// </summary>
        public const string DCIMFolderName = "DCIM";

        /// <summary>
        /// Singleton instance.
        /// </summary>
        private static readonly DeviceManager instance;

        /// <summary>
        /// The connected devices, in the order they arrived.
        /// </summary>
        private readonly List<DeviceItem> connectedDevices = new List<DeviceItem>();

        /// <summary>
        /// Whether the device watcher's monitors have been started.
        /// </summary>
        private bool isMonitorStarted;

        /// <summary>
        /// The discovery of the Wi-Fi transfer devices, from the start of the monitors.
        /// </summary>
        private WifiTransferDeviceDiscovery wifiDiscovery;

        static DeviceManager()
        {
            instance = new DeviceManager();
            Trace.SetMark(typeof(DeviceManager).FullName + " (.cctor)");
        }

        private DeviceManager()
        {
            DeviceWatcher.Instance.DeviceChanged += this.deviceWatcher_DeviceChanged;
        }

        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static DeviceManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Occurs when a device arrived or left, after the connected devices are updated.
        /// </summary>
        public event EventHandler<DeviceChangedEventArgs> DeviceChanged;

        /// <summary>
        /// Starts the device monitors; a second call does nothing.
        /// </summary>
        public void ExecuteMonitor()
        {
            lock (this.connectedDevices)
            {
                if (this.isMonitorStarted)
                {
                    return;
                }

                this.isMonitorStarted = true;
            }

            DeviceWatcher.Instance.StartMonitor();
            this.wifiDiscovery = new WifiTransferDeviceDiscovery();
            this.wifiDiscovery.DeviceChanged += this.wifiDiscovery_DeviceChanged;
            this.wifiDiscovery.FindDevices();
        }

        /// <summary>
        /// Stops the Wi-Fi transfer discovery (its threads end) and the device monitors.
        /// </summary>
        public void StopMonitor()
        {
            if (this.wifiDiscovery != null)
            {
                this.wifiDiscovery.Dispose();
                this.wifiDiscovery = null;
            }

            DeviceWatcher.Instance.StopMonitor();
        }

        /// <summary>
        /// The connected device of a device URI, or of an item's URI on one of its volumes; null when
        /// no connected device holds it.
        /// </summary>
        public DeviceItem GetConnectedDevice(Uri deviceUri)
        {
            if (deviceUri == null)
            {
                return null;
            }

            lock (this.connectedDevices)
            {
                return this.connectedDevices.FirstOrDefault(device => device.Equals(deviceUri))
                    ?? this.connectedDevices.FirstOrDefault(device => device.Volumes.Any(volume => IsBelow(deviceUri, volume.Uri)))
                    ?? this.connectedDevices.FirstOrDefault(device => IsBelow(deviceUri, device.DeviceUri));
            }
        }

        private static bool IsBelow(Uri uri, Uri rootUri)
        {
            if (rootUri == null)
            {
                return false;
            }

            string root = rootUri.AbsoluteUri.TrimEnd('/') + "/";
            return uri.AbsoluteUri.StartsWith(root, StringComparison.OrdinalIgnoreCase)
                || string.Equals(uri.AbsoluteUri.TrimEnd('/') + "/", root, StringComparison.OrdinalIgnoreCase);
        }

        private static DeviceItem CreateDeviceItem(DeviceChangedEventArgs e)
        {
            // Devices that the Wi-Fi transfer reaches come in under the wifi and http schemas.
            DeviceItem device = (e.DeviceUri.Scheme == "wifi" || e.DeviceUri.Scheme == Uri.UriSchemeHttp)
                ? (DeviceItem)new WifiDeviceItem(e.DeviceUri)
                : new MoveitDeviceItem(e.DeviceUri);
            device.DeviceId = e.DeviceId;
            device.Name = e.DeviceName;
            device.IsConnectedAtStartup = e.IsConnectedAtStartup;
            return device;
        }

        /// <summary>
        /// Turns the discovery's device list (the devices' LOCATION addresses) into arrivals of the new devices and
        /// removals of the gone ones.
        /// </summary>
        private void wifiDiscovery_DeviceChanged(object sender, EventArgs e)
        {
            var found = this.wifiDiscovery.Devices.Select(location => new Uri(location)).ToList();
            List<Uri> known;
            lock (this.connectedDevices)
            {
                known = this.connectedDevices.OfType<WifiDeviceItem>().Select(device => device.DeviceUri).ToList();
            }

            foreach (var uri in found.Except(known))
            {
                this.deviceWatcher_DeviceChanged(this, new DeviceChangedEventArgs { DeviceState = DeviceConnectorLib.NMDevS_EVENT_TYPE.DeviceAdded, DeviceUri = uri, DeviceName = uri.Host });
            }

            foreach (var uri in known.Except(found))
            {
                this.deviceWatcher_DeviceChanged(this, new DeviceChangedEventArgs { DeviceState = DeviceConnectorLib.NMDevS_EVENT_TYPE.DeviceRemoved, DeviceUri = uri });
            }
        }

        private void deviceWatcher_DeviceChanged(object sender, DeviceChangedEventArgs e)
        {
            if (e == null || e.DeviceUri == null)
            {
                return;
            }

            lock (this.connectedDevices)
            {
                DeviceItem device = this.connectedDevices.FirstOrDefault(item => item.Equals(e.DeviceUri));
                switch (e.DeviceState)
                {
                    case DeviceConnectorLib.NMDevS_EVENT_TYPE.DevicePlugged:
                    case DeviceConnectorLib.NMDevS_EVENT_TYPE.DeviceAdded:
                    case DeviceConnectorLib.NMDevS_EVENT_TYPE.DeviceMounted:
                        if (device == null)
                        {
                            device = CreateDeviceItem(e);
                            this.connectedDevices.Add(device);
                        }

                        var mountedDevice = device as MoveitDeviceItem;
                        if (mountedDevice != null)
                        {
                            mountedDevice.AddVolume(e.DeviceVolumeUri ?? e.DeviceUri);
                        }

                        break;

                    case DeviceConnectorLib.NMDevS_EVENT_TYPE.DeviceUnmounted:
                        // The device stays while it has another volume mounted.
                        var unmountedDevice = device as MoveitDeviceItem;
                        if (device != null && (unmountedDevice == null || unmountedDevice.RemoveVolume(e.DeviceVolumeUri ?? e.DeviceUri) == 0))
                        {
                            this.connectedDevices.Remove(device);
                        }

                        break;

                    case DeviceConnectorLib.NMDevS_EVENT_TYPE.DeviceUnplugged:
                    case DeviceConnectorLib.NMDevS_EVENT_TYPE.DeviceRemoved:
                        if (device != null)
                        {
                            this.connectedDevices.Remove(device);
                        }

                        break;
                }
            }

            EventHandler<DeviceChangedEventArgs> handler = this.DeviceChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
