using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Ellemex.DeviceManagerLibrary.Tests
{
    /// <summary>
    /// A Wi-Fi device (here a device-info endpoint on loopback) telling its storage and WebDAV address.
    /// </summary>
    public class WifiDeviceItemTests
    {
        [Fact]
        public void NewWifiDevice_DeviceNamesItsWebdavAddress_TheItemTakesItsStorageAndMakesTheWebdavConnection()
        {
            int port;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var root = "http://127.0.0.1:" + port + "/";
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(root);
                listener.Start();
                string requested = null;
                listener.BeginGetContext(result =>
                {
                    var context = listener.EndGetContext(result);
                    requested = context.Request.Url.AbsolutePath;
                    var body = Encoding.UTF8.GetBytes("{\"name\":\"iPhone of Anna\",\"deviceId\":\"42\",\"webDavUrl\":\"" + root + "dav/\"," +
                        "\"capacity\":{\"total\":1000,\"free\":400,\"video\":300,\"photo\":200}}");
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }, null);

                // A new device item asks the device for its storage and connection by itself.
                var device = new WifiDeviceItem(new Uri(root));

                for (int i = 0; i < 100 && device.WebdavDevice == null; i++)
                {
                    Thread.Sleep(100);
                }

                Assert.Equal("/deviceInfo", requested);
                Assert.NotNull(device.WebdavDevice);
                Assert.Equal(new Uri(root + "dav/"), device.WebdavDevice.DeviceServer);
                Assert.Equal("42", device.WebdavDevice.UniqueId);
                Assert.True(device.WebdavDevice.IsIPhone);
                Assert.Equal(1000, device.WebdavDevice.Storages[0].Capacity);
                Assert.Equal(1000, device.TotalSpace);
                Assert.Equal(400, device.FreeSpace);

                // No audio size: a video-only device. The AirBurn side is not there, so it is neither Apple nor Android.
                Assert.True(device.IsVideoShuffle);
                Assert.False(device.IsApple);
                Assert.False(device.IsAndroid);
            }
        }
    }
}
