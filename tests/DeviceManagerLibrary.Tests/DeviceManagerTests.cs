using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using DeviceConnectorLib;
using Ellemex.DeviceMonitorLib;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Xunit;

namespace Ellemex.DeviceManagerLibrary.Tests
{
    /// <summary>
    /// The connected devices as DeviceManager keeps them from the device watcher's events, and what
    /// the device items do on their volumes.
    /// </summary>
    public class DeviceManagerTests
    {
        /// <summary>
        /// Hands a device event to DeviceWatcher as its device monitors do (they are created by
        /// StartMonitor only for the connector's subscriptions, which need a device).
        /// </summary>
        private static void RaiseDeviceEvent(NMDevS_EVENT_TYPE state, string deviceUri, string volumeUri = null, string id = null, string name = null)
        {
            // The manager listens to the watcher from its creation, as the hub creates it first.
            GC.KeepAlive(DeviceManager.Instance);
            MethodInfo handler = typeof(DeviceWatcher).GetMethod("deviceMonitor_DeviceChanged", BindingFlags.NonPublic | BindingFlags.Instance);
            var args = new DeviceChangedEventArgs
            {
                DeviceState = state,
                DeviceUri = new Uri(deviceUri),
                DeviceVolumeUri = new Uri(volumeUri ?? deviceUri),
                DeviceId = id,
                DeviceName = name,
            };
            handler.Invoke(DeviceWatcher.Instance, new object[] { null, args });
        }

        [Fact]
        public void DeviceChanged_ArrivalIsKeptBeforeHandlersRun_AndRemovalDropsTheDevice()
        {
            var seen = new List<DeviceItem>();
            EventHandler<DeviceChangedEventArgs> handler = (s, e) => seen.Add(DeviceManager.Instance.GetConnectedDevice(e.DeviceUri));
            DeviceManager.Instance.DeviceChanged += handler;
            try
            {
                RaiseDeviceEvent(NMDevS_EVENT_TYPE.NMDevS_ARRIVAL, "usb://k/", "usb://k/", "SN7", "Stick");
                RaiseDeviceEvent(NMDevS_EVENT_TYPE.DevicePlugged, "http://127.0.0.1:8989/", null, "PHONE1", "Phone");

                // The handler already finds the arrived device; an item on its volume leads to it.
                var stick = Assert.IsType<MoveitDeviceItem>(seen[0]);
                Assert.Equal("SN7", stick.DeviceId);
                Assert.Equal("Stick", stick.Name);
                Assert.Equal(DeviceType.MassStorage, stick.DeviceType);
                Assert.True(stick.IsUSBDevice);
                Assert.Same(stick, DeviceManager.Instance.GetConnectedDevice(new Uri("usb://k/DCIM/100/a.jpg")));
                var phone = Assert.IsType<WifiDeviceItem>(seen[1]);
                Assert.Equal(DeviceType.WifiDevice, phone.DeviceType);
                Assert.Equal(new Uri("http://127.0.0.1:8989/"), Assert.Single(phone.Volumes).Uri);

                RaiseDeviceEvent(NMDevS_EVENT_TYPE.NMDevS_REMOVAL, "usb://k/");

                Assert.Null(seen[2]);
                Assert.Null(DeviceManager.Instance.GetConnectedDevice(new Uri("usb://k/DCIM/100/a.jpg")));
                Assert.Same(phone, DeviceManager.Instance.GetConnectedDevice(new Uri("http://127.0.0.1:8989/")));
            }
            finally
            {
                DeviceManager.Instance.DeviceChanged -= handler;
                RaiseDeviceEvent(NMDevS_EVENT_TYPE.DeviceRemoved, "http://127.0.0.1:8989/");
            }
        }

        /// <summary>
        /// The hub's start of the monitors (DeviceConnectedViewModel calls ExecuteMonitor): the device
        /// monitors subscribe through the data-services stand-in, then the Wi-Fi transfer discovery
        /// listens, so a Wi-Fi transfer device's announcement on this machine arrives as a device.
        /// </summary>
        [Fact]
        public void ExecuteMonitor_StartsTheDeviceMonitorsAndTheWifiDiscovery_WhichAddsAnAnnouncedDevice()
        {
            var location = new Uri("http://127.0.0.1:9/");
            var added = new ManualResetEventSlim();
            EventHandler<DeviceChangedEventArgs> handler = (s, e) => { if (e.DeviceState == NMDevS_EVENT_TYPE.DeviceAdded && e.DeviceUri == location) added.Set(); };
            DeviceManager.Instance.DeviceChanged += handler;
            try
            {
                // The hub's application is there first (a monitor's failed subscription is traced through it).
                new System.Windows.Application();
                DeviceManager.Instance.ExecuteMonitor();

                var notify = Encoding.UTF8.GetBytes("NOTIFY * HTTP/1.1\r\nNTS: ssdp:alive\r\nSERVER: WiFi+Transfer/1.0\r\nLOCATION: " + location + "\r\n\r\n");
                using (var client = new UdpClient())
                {
                    // Sent again until the discovery's listener is bound and its heartbeat reports it.
                    for (int i = 0; i < 50 && !added.IsSet; i++)
                    {
                        client.Send(notify, notify.Length, "127.0.0.1", 1900);
                        added.Wait(200);
                    }
                }

                Assert.True(added.IsSet);
                Assert.IsType<WifiDeviceItem>(DeviceManager.Instance.GetConnectedDevice(location));
            }
            finally
            {
                DeviceManager.Instance.DeviceChanged -= handler;
                DeviceManager.Instance.StopMonitor();
            }
        }

        /// <summary>
        /// An announcement whose location is no URL is dropped; the heartbeat, which parses each
        /// location, goes on and the next device is still found.
        /// </summary>
        [Fact]
        public void WifiDiscovery_AnnouncementWithAMalformedLocation_IsDroppedAndTheNextDeviceFound()
        {
            var changed = new ManualResetEventSlim();
            var discovery = new WifiTransferDeviceDiscovery();
            discovery.DeviceChanged += (s, e) => changed.Set();
            discovery.FindDevices();
            try
            {
                var bad = Encoding.UTF8.GetBytes("NOTIFY * HTTP/1.1\r\nNTS: ssdp:alive\r\nSERVER: WiFi+Transfer/1.0\r\nLOCATION: 127.0.0.1:9/media/review/\r\n\r\n");
                var good = Encoding.UTF8.GetBytes("NOTIFY * HTTP/1.1\r\nNTS: ssdp:alive\r\nSERVER: WiFi+Transfer/1.0\r\nLOCATION: http://127.0.0.1:9/\r\n\r\n");
                using (var client = new UdpClient())
                {
                    for (int i = 0; i < 50 && !changed.IsSet; i++)
                    {
                        client.Send(bad, bad.Length, "127.0.0.1", 1900);
                        client.Send(good, good.Length, "127.0.0.1", 1900);
                        changed.Wait(200);
                    }
                }

                // The heartbeat pass that raised the event had parsed every tracked location first.
                Assert.True(changed.IsSet);
                Assert.Equal(new[] { "http://127.0.0.1:9/" }, discovery.Devices);
            }
            finally
            {
                discovery.Dispose();
            }
        }

        /// <summary>
        /// The hub's exit after the discovery started: once disposed, the discovery's search timer
        /// no longer runs, so no later tick makes a search socket. (Its search is not run here: it
        /// goes to the code's multicast address.)
        /// </summary>
        [Fact]
        public void WifiDiscovery_DisposedAfterFindDevices_StopsItsSearchTimer()
        {
            var discovery = new WifiTransferDeviceDiscovery();
            discovery.FindDevices();
            var searchTimer = (DispatcherTimer)typeof(WifiTransferDeviceDiscovery).GetField("searchTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(discovery);
            Assert.True(searchTimer.IsEnabled);

            discovery.Dispose();

            Assert.False(searchTimer.IsEnabled);
        }

        [Fact]
        public void DeviceUnmounted_KeepsTheDeviceUntilItsLastVolumeGoes()
        {
            RaiseDeviceEvent(NMDevS_EVENT_TYPE.DeviceMounted, "wpd://player/", "wpd://player/Internal/");
            RaiseDeviceEvent(NMDevS_EVENT_TYPE.DeviceMounted, "wpd://player/", "wpd://player/Card/");
            DeviceItem player = DeviceManager.Instance.GetConnectedDevice(new Uri("wpd://player/"));
            Assert.Equal(2, player.VolumeCount);

            RaiseDeviceEvent(NMDevS_EVENT_TYPE.DeviceUnmounted, "wpd://player/", "wpd://player/Card/");
            Assert.Same(player, DeviceManager.Instance.GetConnectedDevice(new Uri("wpd://player/Internal/Music/a.mp3")));
            Assert.Equal(new Uri("wpd://player/Internal/"), Assert.Single(player.Volumes).Uri);

            RaiseDeviceEvent(NMDevS_EVENT_TYPE.DeviceUnmounted, "wpd://player/", "wpd://player/Internal/");
            Assert.Null(DeviceManager.Instance.GetConnectedDevice(new Uri("wpd://player/")));
        }

        [Fact]
        public void GetTargetPath_OnAMountedVolume_CreatesTheSettingsMediaFolderAndEscapesTheName()
        {
            string root = Path.Combine(Path.GetTempPath(), "dmtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            var volumeUri = new Uri(root + Path.DirectorySeparatorChar);
            try
            {
                RaiseDeviceEvent(NMDevS_EVENT_TYPE.DevicePlugged, "usb://m/", volumeUri.AbsoluteUri);
                DeviceItem device = DeviceManager.Instance.GetConnectedDevice(new Uri("usb://m/"));

                string target = device.GetTargetPath("My Song", ".mp3", volumeUri, MediaKind.Audio);

                Assert.Equal(volumeUri.AbsoluteUri + "Ellemex MediaHome/Music/My%20Song.mp3", target);
                Assert.True(Directory.Exists(Path.Combine(root, "Ellemex MediaHome", "Music")));
                Assert.Null(device.GetTargetPath("My Song", ".mp3", volumeUri, MediaKind.None));
            }
            finally
            {
                RaiseDeviceEvent(NMDevS_EVENT_TYPE.DeviceUnplugged, "usb://m/");
                Directory.Delete(root, true);
            }
        }
    }
}
