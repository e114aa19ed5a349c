using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Ellemex.DeviceManagerLibrary;
using Ellemex.Library;
using Ellemex.Framework.SmmBasics;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.ViewModels;
using Settings = Elnolin.Properties.Settings;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// A connected device as the hub's device views show it (the ItemContext of the device browsing modes): its
    /// properties, and its automatic indexing. A device is indexed automatically once it has been indexed on this PC
    /// (its identity is in the ScannedDevices setting).
    /// </summary>
    public class DeviceItemViewModel : ViewModelBase, IDeviceItemViewModel, IDisposable
    {
        private bool isDeviceScanning;

        public DeviceItemViewModel(DeviceItem device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            Device = device;
            Device.PropertyChanged += Device_PropertyChanged;
        }

        public DeviceItem Device { get; private set; }

        public string DeviceId
        {
            get { return Device.DeviceId; }
        }

        public string Name
        {
            get { return Device.Name; }
        }

        public DeviceType DeviceType
        {
            get { return Device.DeviceType; }
        }

        public bool CanWrite
        {
            get { return Device.CanWrite; }
        }

        public bool IsUSBDevice
        {
            get { return Device.IsUSBDevice; }
        }

        public bool IsDigitalCameraDevice
        {
            get { return Device.DeviceType == DeviceType.DigitalCamera; }
        }

        public bool IsDigitalCamcorderDevice
        {
            get { return Device.DeviceType == DeviceType.Camcorder; }
        }

        /// <summary>
        /// The 16-pixel icon of the device in the sidebar: a network device's or a drive's.
        /// </summary>
        public string SmallIconPath
        {
            get
            {
                return Device.DeviceType == DeviceType.WifiDevice
                    ? "pack://application:,,,/MediaHub.Core;Component/Resources/Icons/Android_Wifi_Device_16.png"
                    : "pack://application:,,,/MediaHub.Core;Component/Resources/Icons/drive_usb_normal_16.png";
            }
        }

        /// <summary>
        /// Whether the device can be ejected from the hub (a USB device or one with removable media).
        /// </summary>
        public bool IsSupportEject
        {
            get { return Device.IsUSBDevice || Device.HasRemovableDataCarriers; }
        }

        public ICommand EjectDeviceCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => IsSupportEject,
                    ExecuteCallback = parameter => Device.Eject()
                };
            }
        }

        public VolumeInfo CurrentVolumeInfo
        {
            get { return Device.CurrentVolumeInfo; }
        }

        /// <summary>
        /// Whether the device has been indexed on this PC, so its items are indexed on every connection.
        /// </summary>
        public bool IsAutoIndexed
        {
            get
            {
                var scannedDevices = Settings.Default.ScannedDevices;
                return scannedDevices != null && scannedDevices.Contains(ScannedDeviceKey);
            }
        }

        /// <summary>
        /// Whether the device's content is being read again (set when a reload starts).
        /// </summary>
        public bool IsDeviceScanning
        {
            get { return isDeviceScanning; }
            set
            {
                if (isDeviceScanning != value)
                {
                    isDeviceScanning = value;
                    ReportPropertyChanged(nameof(IsDeviceScanning));
                }
            }
        }

        /// <summary>
        /// The identity the ScannedDevices setting keeps for the device: for a USB device the identifier of its first
        /// volume, else its device id.
        /// </summary>
        private string ScannedDeviceKey
        {
            get
            {
                if (Device.IsUSBDevice && !Device.Volumes.IsNullOrEmpty())
                {
                    var volumeDescriptor = VolumeDescriptor.TryFromDriveName(Device.Volumes[0].Uri.AbsoluteUri);
                    if (volumeDescriptor != null)
                    {
                        return volumeDescriptor.GetPropertyValue("NMDS.Vid.PerfectIdentificator");
                    }
                }

                return Device.DeviceId;
            }
        }

        /// <summary>
        /// Indexes the device's items into the device library and remembers the device, so it is indexed automatically
        /// from now on.
        /// </summary>
        public void AutoIndex()
        {
            DeviceMediaLibraryIndexingManager.Instance.StartScanning(Device);

            if (!IsAutoIndexed)
            {
                if (Settings.Default.ScannedDevices == null)
                {
                    Settings.Default.ScannedDevices = new System.Collections.Specialized.StringCollection();
                }

                Settings.Default.ScannedDevices.Add(ScannedDeviceKey);
                Settings.Default.Save();
                ReportPropertyChanged(nameof(IsAutoIndexed));
            }
        }

        public void Dispose()
        {
            Device.PropertyChanged -= Device_PropertyChanged;
        }

        private void Device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The device's own changes (its current volume, its name...) are the view model's changes.
            ReportPropertyChanged(e.PropertyName);
        }
    }
}
