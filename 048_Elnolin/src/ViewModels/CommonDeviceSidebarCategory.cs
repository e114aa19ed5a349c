using System;
using System.Linq;
using System.Windows.Threading;
using Ellemex.DeviceManagerLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// A sidebar category of the connected devices: each device the device manager reports connected gets an entry
    /// (made by the subclass), which goes again when the device is removed.
    /// </summary>
    public abstract class CommonDeviceSidebarCategory : SidebarCategory, IDisposable
    {
        protected CommonDeviceSidebarCategory(string sidebarTitle, string icon, string viewMode)
            : base(SidebarValues.DevicesSidebarCategory, sidebarTitle, icon, viewMode)
        {
            DeviceManager.Instance.DeviceChanged += DeviceManager_DeviceChanged;
        }

        /// <summary>
        /// The entry of a device.
        /// </summary>
        protected abstract SidebarItem CreateSidebarItem(DeviceItemViewModel deviceItemViewModel);

        public void Dispose()
        {
            DeviceManager.Instance.DeviceChanged -= DeviceManager_DeviceChanged;
            foreach (var item in CustomItems.ToList())
            {
                RemoveEntry(item);
            }
        }

        /// <summary>
        /// The device manager reports from its monitor's thread: the entries change on the sidebar's thread.
        /// </summary>
        private void DeviceManager_DeviceChanged(object sender, Ellemex.DeviceMonitorLib.DeviceChangedEventArgs e)
        {
            if (e == null || e.DeviceUri == null)
            {
                return;
            }

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                var device = DeviceManager.Instance.GetConnectedDevice(e.DeviceUri);
                var entry = CustomItems.FirstOrDefault(item => item.ItemContext is DeviceItemViewModel model && model.Device.Equals(e.DeviceUri));
                if (device != null && entry == null)
                {
                    var model = new DeviceItemViewModel(device);
                    // A device indexed on this PC is indexed again on each connection.
                    if (model.IsAutoIndexed)
                    {
                        model.AutoIndex();
                    }
                    var newEntry = CreateSidebarItem(model);
                    if (newEntry != null)
                    {
                        CustomItems.Add(newEntry);
                    }
                }
                else if (device == null && entry != null)
                {
                    RemoveEntry(entry);
                }
            }));
        }

        private void RemoveEntry(SidebarItem entry)
        {
            CustomItems.Remove(entry);
            (entry.ItemContext as IDisposable)?.Dispose();
            (entry as IDisposable)?.Dispose();
        }
    }
}
