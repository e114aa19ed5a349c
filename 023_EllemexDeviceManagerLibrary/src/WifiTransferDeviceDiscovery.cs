using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Threading;

namespace Ellemex.DeviceManagerLibrary
{
    /// <summary>
    /// The device discovery class, which monitors the multicast notifications from
    /// devices and searches for devices via UPnP multicast.
    /// </summary>
    public class WifiTransferDeviceDiscovery : IDisposable
    {
        /// <summary>
        /// If true, indicates an device notification.
        /// </summary>
        private bool hasNotification;

        /// <summary>
        /// The date/time of the last device notification. This is used to
        /// throttle the frequency of notifications to the client device.
        /// </summary>
        private DateTime lastNotificationTime;

        /// <summary>
        /// The UPnP multicast IP; the WIFI_TRANSFER_DISCOVERY_ADDRESS environment variable or the
        /// WifiTransferDiscoveryAddress appSetting points it elsewhere (e.g. this machine).
        /// </summary>
        private static readonly string MulticastIP = Environment.GetEnvironmentVariable("WIFI_TRANSFER_DISCOVERY_ADDRESS") ?? ConfigurationManager.AppSettings["WifiTransferDiscoveryAddress"] ?? "239.255.255.250";

        /// <summary>
        /// The UPnP multicast port.
        /// </summary>
        private const int MulticastPort = 1900;

        /// <summary>
        /// The devices found by the device discovery.
        /// </summary>
        private IDictionary<string, DateTime> devices = new Dictionary<string, DateTime>();

        /// <summary>
        /// Indicates whether or not the device discovery has been disposed.
        /// </summary>
        private bool dispose;

        /// <summary>
        /// The heart beat thread.
        /// </summary>
        private Thread heartBeatThread;

        /// <summary>
        /// The listening socket.
        /// </summary>
        private Socket notificationSocket;

        /// <summary>
        /// The listening thread.
        /// </summary>
        private Thread notificationThread;

        /// <summary>
        /// The size of the maximum result.
        /// </summary>
        private const int MaxResultSize = 1000;

        /// <summary>
        /// The search request template.
        /// </summary>
        private const string searchRequest = "M-SEARCH * HTTP/1.1\r\n" +
            "HOST: {0}:{1}\r\n" +
            "MAN: \"ssdp:discover\"\r\n" +
            "MX: {2}\r\n" +
            "ST: {3}";

        /// <summary>
        /// Indicates the type of device to search for.
        /// </summary>
        private const string DefaultDeviceType = "ssdp:all";

        /// <summary>
        /// The search socket.
        /// </summary>
        private Socket searchSocket;

        /// <summary>
        /// The asynchronous event.
        /// </summary>
        private SocketAsyncEventArgs asyncEvent;

        /// <summary>
        /// The search data.
        /// </summary>
        private byte[] searchData;

        /// <summary>
        /// The search timeout time.
        /// </summary>
        private const int SearchTimeOut = 5;

        /// <summary>
        /// Thirty seconds.
        /// </summary>
        private const int HeartBeatTime = 30;

        /// <summary>
        /// Fifteen seconds.
        /// </summary>
        private const int SearchTime = 15;

        /// <summary>
        /// Event fired when the list of responding devices changes.
        /// </summary>
        public event EventHandler DeviceChanged;

        /// <summary>
        /// The search timer.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer searchTimer = new System.Windows.Threading.DispatcherTimer();

        /// <summary>
        /// Gets the devices.
        /// </summary>
        /// <usage>Elnolin.Sdk.Helper.WifiTransferDeviceService</usage>
        public IList<string> Devices
        {
            // Returns a new list built from the keys, which are the LOCATION URLs. Later changes
            // to the tracked devices do not show up in a list already returned.
            get
            {
                return devices.Keys.ToList();
            }
        }

        /// <summary>
        /// Search UPnP devices.
        /// </summary>
        /// <exception cref="SocketException"/>
        public void FindDevices()
        {
            // Three workers start here. The listener thread receives NOTIFY messages on port 1900.
            // The dispatcher timer sends M-SEARCH requests. The heartbeat thread expires silent
            // devices and raises DeviceChanged.
            notificationThread = new Thread(new ThreadStart(NotificationLoop));
            notificationThread.Start();

            // The timer was created on the thread that constructed this object, so Search runs on
            // that thread's dispatcher. The first search goes out only after the first 15-second
            // interval has passed.
            searchTimer.Interval = TimeSpan.FromSeconds(SearchTime);
            searchTimer.Tick += this.Search;
            searchTimer.Start();

            heartBeatThread = new Thread(new ThreadStart(HeartBeatLoop));
            heartBeatThread.Start();
        }

        /// <summary>
        /// The search.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        public void Search(object sender, EventArgs e)
        {
            var data = string.Format(CultureInfo.CurrentCulture, searchRequest, MulticastIP, MulticastPort, SearchTimeOut, DefaultDeviceType);
            searchData = Encoding.UTF8.GetBytes(data);
            // Each tick replaces asyncEvent and searchSocket with new instances. The previous socket
            // is closed, which ends the receive still pending on it, and the previous args are
            // disposed; a datagram it took first stops its chain through the check in
            // OnSocketEventCompleted.
            if (searchSocket != null)
            {
                searchSocket.Close();
                asyncEvent.Dispose();
            }
            asyncEvent = new SocketAsyncEventArgs();
            asyncEvent.RemoteEndPoint = new IPEndPoint(IPAddress.Parse(MulticastIP), MulticastPort);
            asyncEvent.SetBuffer(searchData, 0, searchData.Length);
            asyncEvent.Completed += OnSocketEventCompleted;

            // Create the send socket and send the search request.
            searchSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // The send buffer is sized to exactly one request.
            searchSocket.SendBufferSize = searchData.Length;
            // Any leaves the sending interface to the routing table; the group address is no local interface.
            searchSocket.SetSocketOption(
                SocketOptionLevel.IP, 
                SocketOptionName.MulticastInterface, 
                IPAddress.Any.GetAddressBytes());
            // Completion arrives in OnSocketEventCompleted, which reuses these same args to
            // receive the replies.
            if (!searchSocket.SendToAsync(asyncEvent))
            {
                OnSocketEventCompleted(searchSocket, asyncEvent);
            }
        }

        /// <summary>
        /// The notification loop.
        /// </summary>
        private void NotificationLoop()
        {
            // The outer loop rebuilds the listening socket after a SocketException. The inner loop
            // only receives.
            while (!dispose)
            {
                try
                {
                    // A new socket is created only when there is none yet or it is no longer
                    // bound.
                    if (notificationSocket == null || !notificationSocket.IsBound)
                    {
                        notificationSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                        EndPoint localEndPoint = new IPEndPoint(IPAddress.Any, MulticastPort);
                        // ReuseAddress must be set before Bind so that other SSDP listeners on
                        // this machine can share port 1900.
                        notificationSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                        notificationSocket.Bind(localEndPoint);

                        // Group membership is joined once per IPv4 address on every Wi-Fi or
                        // Ethernet adapter that is up. Adapters that come up later are joined only
                        // when the socket is rebuilt.
                        var networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                        foreach (var netInterface in networkInterfaces)
                        {
                            if (netInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ||
                                netInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                            {
                                if (netInterface.OperationalStatus == OperationalStatus.Up)
                                {
                                    foreach (UnicastIPAddressInformation addr in netInterface.GetIPProperties().UnicastAddresses)
                                    {
                                        if (addr.Address.AddressFamily == AddressFamily.InterNetwork)
                                        {
                                            notificationSocket.SetSocketOption(
                                                SocketOptionLevel.IP,
                                                SocketOptionName.AddMembership,
                                                new MulticastOption(IPAddress.Parse(MulticastIP), addr.Address));
                                        }    
                                    }
                                }
                            }
                        }
                    }

                    while (!dispose)
                    {
                        // The buffer holds 1000 bytes. A longer datagram fails the receive with a
                        // SocketException, which leads to the one-second wait.
                        byte[] buffer = new byte[1000];
                        EndPoint point = new IPEndPoint(IPAddress.Any, 0);
                        // This call blocks until a datagram arrives. Disposing the socket unblocks
                        // it, so the thread can then see dispose and exit.
                        int count = notificationSocket.ReceiveFrom(buffer, ref point);
                        string result = Encoding.UTF8.GetString(buffer, 0, count);

                        this.ProcessMessage(result);
                    }
                }
                catch (SocketException)
                {
                    // Wait and retry(ignore the exception).
                    Thread.Sleep(MaxResultSize);
                }
            }
        }

        /// <summary>
        /// The heart beat loop.
        /// </summary>
        private void HeartBeatLoop()
        {
            // Once a second, devices that have been silent for more than HeartBeatTime seconds are
            // removed.
            while (!dispose)
            {
                // ProcessMessage locks the same shared LastAccessTime dictionary, so devices is
                // changed only while this lock is held.
                lock (Elnolin.Sdk.Helper.WifiTransferDeviceService.LastAccessTime)
                {
                    // Collect old devices.
                    IList<string> oldDevices = new List<string>();
                    foreach (var kvp in this.devices)
                    {
                        var lastTime = DateTime.MinValue;
                        // The host part of the LOCATION URL is the key into LastAccessTime. A
                        // recent access by the service therefore keeps a device alive even if it
                        // has stopped announcing.
                        var host = new Uri(kvp.Key).Host;
                        if (Elnolin.Sdk.Helper.WifiTransferDeviceService.LastAccessTime.ContainsKey(host))
                        {
                            lastTime = Elnolin.Sdk.Helper.WifiTransferDeviceService.LastAccessTime[host];
                        }

                        // The later of the two times is used. Example: announced 40 s ago and
                        // accessed 10 s ago means the device is kept. If both are over 30 s, it is
                        // dropped.
                        if (kvp.Value > lastTime)
                        {
                            lastTime = kvp.Value;
                        }

                        if ((DateTime.Now - lastTime).TotalSeconds > HeartBeatTime)
                        {
                            oldDevices.Add(kvp.Key);
                        }
                    }

                    // Remove old devices.
                    if (oldDevices.Count > 0)
                    {
                        // Keys are collected first and removed after the enumeration, because
                        // removing during the foreach would invalidate the enumerator.
                        foreach (var value in oldDevices)
                        {
                            devices.Remove(value);
                        }

                        hasNotification = true;
                    }

                    // This is called on every pass, so a change flagged by ProcessMessage is
                    // raised within about a second. Handlers run on this background thread.
                    this.OnDeviceChanged();
                }

                // The wait is outside the lock, so ProcessMessage can take it in between passes.
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Process the send and receive UPnP asynchronous responses.
        /// </summary>
        private void OnSocketEventCompleted(object sender, SocketAsyncEventArgs e)
        {
            // If there was an error, return immediately.
            if (e.SocketError != SocketError.Success)
            {
                // A failed send or receive ends the cycle for these args. The next timer tick
                // starts a fresh search.
                return;
            }

            switch (e.LastOperation)
            {
                case SocketAsyncOperation.SendTo:
                    // When the send occurs, we process the response so we can discover 
                    // the device. If we are no longer tracking the device then do not
                    // make this call again.
                    if (searchSocket != null)
                    {
                        // The endpoint is reset to Any so that unicast replies from any device are
                        // accepted on the socket the request was sent from.
                        e.RemoteEndPoint = new IPEndPoint(IPAddress.Any, 0);
                        byte[] buffer = new byte[MaxResultSize];
                        searchSocket.ReceiveBufferSize = buffer.Length;
                        e.SetBuffer(buffer, 0, MaxResultSize);
                        if (!searchSocket.ReceiveFromAsync(e))
                        {
                            OnSocketEventCompleted(searchSocket, e);
                        }
                    }

                    break;

                case SocketAsyncOperation.ReceiveFrom:
                    // When data is received we need to process the data to determine
                    // if it is a valid UPnP device. Then, we should call SendToAsync
                    // again after ReceiveFromAsync to discover more devices in the search
                    // loop.
                    string result = Encoding.UTF8.GetString(e.Buffer, 0, e.BytesTransferred);
                    this.ProcessMessage(result);

                    // Receiving continues only while these args are still the current search. Args
                    // replaced by a newer Search stop here.
                    if (asyncEvent == e && searchSocket != null)
                    {
                        if (!searchSocket.ReceiveFromAsync(e))
                        {
                            OnSocketEventCompleted(searchSocket, e);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Process the response data from ReceiveFromAsync and determine if the 
        /// response is valid and if the list of devices changed.
        /// </summary>
        /// <param name="result">
        /// The result.
        /// </param>
        private void ProcessMessage(string result)
        {
            // The prefix is compared case-insensitively. Any other SSDP message, such as an
            // M-SEARCH from another host, is ignored.
            bool isNotifyResponse = result.StartsWith("NOTIFY * HTTP/1.1", StringComparison.OrdinalIgnoreCase);
            bool isSearchResponse = result.StartsWith("HTTP/1.1 200 OK", StringComparison.OrdinalIgnoreCase);

            if (isNotifyResponse || isSearchResponse)
            {
                var props = result.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                string location = null;
                bool isAllowedServer = false;

                // "NTS": Values "ssdp:alive" or "ssdp:bye"
                bool? alive = null;
                if (isSearchResponse)
                {
                    // M-SEARCH responses are always treated as "ssdp:alive".
                    alive = true;
                }

                foreach (var prop in props)
                {
                    // The line is split at the first colon only, so a URL value keeps its own
                    // colons. An index of 0 or -1 skips the line. Header names are then compared
                    // case-sensitively.
                    var index = prop.IndexOf(':');
                    if (index > 0)
                    {
                        var name = prop.Substring(0, index).Trim();
                        var value = prop.Substring(index + 1).Trim();
                        if (name == "NTS")
                        {
                            // "NTS" - "Network Type Sub-Type" - this identifies different notifications with the same "LOCATION" header value.
                            if (value.StartsWith("ssdp:alive", StringComparison.OrdinalIgnoreCase))
                            {
                                alive = true;
                            }
                            else if (value.StartsWith("ssdp:bye", StringComparison.OrdinalIgnoreCase))
                            {
                                alive = false;
                            }
                        }
                        else if (name == "SERVER")
                        {
                            // Only SERVER values that begin with "WiFi+Transfer" are accepted.
                            if (value.StartsWith("WiFi+Transfer", StringComparison.OrdinalIgnoreCase))
                            {
                                isAllowedServer = true;
                            }
                        }
                        else if (name == "LOCATION")
                        {
                            // Location - URL to the device info. http://xxx.xxx.xxx.xxx:xxx/media/review/
                            location = value;
                        }
                    }
                }

                // All three parts must be present, and the location must be an absolute URL (the
                // heartbeat and the device manager parse it). A NOTIFY whose NTS is missing or
                // unrecognised leaves alive null and is dropped.
                if (isAllowedServer && (alive != null) && Uri.TryCreate(location, UriKind.Absolute, out _))
                {
                    lock (Elnolin.Sdk.Helper.WifiTransferDeviceService.LastAccessTime)
                    {
                        // Check whether the device is already tracked.
                        var deviceExists = (devices.ContainsKey(location));

                        if (alive == true)
                        {
                            // A repeated alive only refreshes the timestamp that the heartbeat
                            // checks.
                            devices[location] = DateTime.Now;
                        }
                        else if (alive == false)
                        {
                            devices.Remove(location);
                        }

                        // A change is flagged only when membership actually changes. A duplicate
                        // alive, or a bye for a device that is not tracked, flags nothing.
                        if ((deviceExists && (alive == false)) || (!deviceExists && (alive == true)))
                        {
                            hasNotification = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The on device changed.
        /// </summary>
        private void OnDeviceChanged()
        {
            // At most one event is raised per second. A pending flag waits for a later heartbeat
            // pass. lastNotificationTime starts at DateTime.MinValue, so the first event is not
            // delayed.
            DateTime now = DateTime.Now;
            TimeSpan timeSpan = now - this.lastNotificationTime;

            if (timeSpan.TotalSeconds >= 1 && hasNotification)
            {
                lastNotificationTime = now;
                hasNotification = false;

                // Only notify when there are any pending notifications
                var handler = this.DeviceChanged;
                if (handler != null)
                {
                    // The flag is cleared before the handler runs, so a change flagged during the
                    // handler is reported on a later pass.
                    handler(this, new EventArgs());
                }
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Ellemex.DeviceManagerLibrary.WifiTransferDeviceDiscovery.Dispose()
        /// </summary>
        public void Dispose()
        {
            // The flag is set first so that both loops exit once they are unblocked.
            this.dispose = true;
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The dispose.
        /// </summary>
        /// <param name="disposing">
        /// The disposing.
        /// </param>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The search timer is stopped, so no tick creates a search socket after disposal.
                this.searchTimer.Stop();

                if (this.asyncEvent != null)
                {
                    this.asyncEvent.Dispose();
                }

                // The socket must be closed before joining the listener thread, because that
                // thread stays blocked in ReceiveFrom until the socket is closed.
                if (this.notificationSocket != null)
                {
                    this.notificationSocket.Dispose();
                }

                if (this.notificationThread != null)
                {
                    this.notificationThread.Join();
                }

                if (this.searchSocket != null)
                {
                    this.searchSocket.Dispose();
                }

                if (this.heartBeatThread != null)
                {
                    // The join can wait about a second while the heartbeat finishes its current
                    // pass and sleep.
                    this.heartBeatThread.Join();
                }
            }
        }

        #endregion
    }
}
