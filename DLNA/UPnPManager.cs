/*
 * Keeps the set of renderers this plug-in offers, keyed by device id and fed by the discovery
 * service. A discovered device is created only if it has a description URL and
 * MediaRendererDevice.Read accepts it; each one reported during a search is recorded in found and
 * added to devices if it is new. When a search completes, ids in devices that were not recorded
 * since the last RefreshDeviceList are unregistered, marked offline and stop polling.
 * DevicesChanged fires after each addition or removal, and the devices lock guards both
 * collections. One MediaStreamServer is shared by all devices and disposed together with the
 * manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using ManagedUPnP;
using MediaController.PlayTo;

namespace Elnolin.Plugins.DLNA
{
    /// <summary>
    /// The play-to plug-in of the UPnP media renderers: an SSDP search for renderers (at the plug-in's start and on each
    /// refresh) keeps the list of devices; a renderer not found again by a search is gone.
    /// </summary>
    [Export(typeof(IUPnPManager))]
    [Export(typeof(IPlayToPlugin))]
    public sealed class UPnPManager : IUPnPManager, IPlayToPlugin, IDisposable
    {
        private const string MediaRendererType = "urn:schemas-upnp-org:device:MediaRenderer:1";

        private readonly AutoEventedDiscoveryServices<MediaRendererDevice> discovery = new AutoEventedDiscoveryServices<MediaRendererDevice>(MediaRendererType);
        private readonly MediaStreamServer streams = new MediaStreamServer();
        private readonly Dictionary<string, MediaRendererDevice> devices = new Dictionary<string, MediaRendererDevice>();
        /// <summary>
        /// Ids reported during the current search; cleared when each refresh starts.
        /// </summary>
        private readonly HashSet<string> found = new HashSet<string>();

        public UPnPManager()
        {
            // A device without a description URL is never created.
            discovery.CanCreateServiceFor += (sender, e) => e.CanCreate = e.Service.Device.DocumentURL != null;
            // All devices are given the same stream server.
            discovery.CreateServiceFor += (sender, e) => e.CreatedAutoService = MediaRendererDevice.Read(e.Service.Device, streams);
            discovery.StatusNotifyAction += OnServiceAdded;
            discovery.SearchComplete += OnSearchComplete;
            // The first search starts from the constructor, so the handlers above must be attached
            // before it.
            RefreshDeviceList();
        }

        public event EventHandler DevicesChanged;

        public string DeviceCategoryId
        {
            get { return "DLNA"; }
        }

        public string DeviceCategoryDisplayName
        {
            get { return "DLNA"; }
        }

        public IEnumerable<IPlayToDevice> EnumDevices()
        {
            lock (devices)
            {
                // Returns a snapshot, so callers can enumerate it while a search adds or removes
                // devices.
                return devices.Values.ToList();
            }
        }

        public IPlayToDevice TryGetOnlineDevice(string deviceId)
        {
            return Find(deviceId);
        }

        public void RefreshDeviceList()
        {
            lock (devices)
            {
                // Clearing before the restart means only devices reported by this search count as
                // still present when it completes.
                found.Clear();
            }

            discovery.ReStartAsync();
        }

        /// <summary>
        /// Forgets the files served to the renderers so far.
        /// </summary>
        public void ResetHttpCacheInfo()
        {
            // After this, URLs published earlier answer 404.
            streams.Clear();
        }

        public bool IsSupportMP3(string deviceId)
        {
            var device = Find(deviceId);
            return device != null && device.SupportMP3;
        }

        public string GetDeviceModeDescription(string deviceId)
        {
            var device = Find(deviceId);
            return device != null ? device.ModelDescription : string.Empty;
        }

        /// <summary>
        /// True when the renderer told the kinds of media it takes.
        /// </summary>
        public bool GetDeviceProtocolInfo(string deviceId)
        {
            var device = Find(deviceId);
            return device != null && device.HasProtocolInfo;
        }

        /// <summary>
        /// Files are streamed as they are: this plug-in has no transcoder.
        /// </summary>
        public bool AutoDetectTranscoding(IObjectMetadata originalMetadata, MediaKind mediaKindType)
        {
            return false;
        }

        public void UnregisterDevice(string deviceId)
        {
            MediaRendererDevice device;
            lock (devices)
            {
                if (!devices.TryGetValue(deviceId, out device))
                {
                    return;
                }

                // The device is removed under the lock; marking it offline and raising the event
                // happen afterwards, without the lock held.
                devices.Remove(deviceId);
            }

            // Holders of the device object can see through IsOnline that it is gone.
            device.IsOnline = false;
            device.StopPolling();
            DevicesChanged?.Invoke(this, EventArgs.Empty);
        }

        public void RemoveDeviceTimer(string deviceId)
        {
            var device = Find(deviceId);
            if (device != null)
            {
                device.StopPolling();
            }
        }

        public void Dispose()
        {
            discovery.StopAsync();
            streams.Dispose();
            // Iterates a snapshot; the devices stay in the table.
            foreach (var device in EnumDevices().Cast<MediaRendererDevice>())
            {
                device.StopPolling();
            }
        }

        private MediaRendererDevice Find(string deviceId)
        {
            MediaRendererDevice device;
            lock (devices)
            {
                // A null id answers null instead of reaching TryGetValue, which would throw.
                return deviceId != null && devices.TryGetValue(deviceId, out device) ? device : null;
            }
        }

        private void OnServiceAdded(object sender, StatusNotifyActionEventArgs e)
        {
            // The event data is the object that CreateServiceFor produced through Read.
            var device = (MediaRendererDevice)e.Data;
            lock (devices)
            {
                // Recorded even when the id is already known, so a device found again survives
                // OnSearchComplete.
                found.Add(device.DeviceId);
                if (devices.ContainsKey(device.DeviceId))
                {
                    // A known id keeps its existing instance and controller; the freshly read
                    // device is discarded.
                    return;
                }

                devices.Add(device.DeviceId, device);
            }

            DevicesChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnSearchComplete(object sender, EventArgs e)
        {
            List<string> gone;
            lock (devices)
            {
                // With A, B and C in devices and only A and C found, B is unregistered. The list
                // is built under the lock, and unregistration happens outside it because
                // UnregisterDevice takes the lock itself and raises the event.
                gone = devices.Keys.Where(id => !found.Contains(id)).ToList();
            }

            foreach (string id in gone)
            {
                UnregisterDevice(id);
            }
        }
    }
}
