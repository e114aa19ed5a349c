// Stand-in for ManagedUPnP's AutoEventedDiscoveryServices<T>: an SSDP search (M-SEARCH over UDP)
// for a search target. Each new answer becomes a Service with its root device, read from the
// description document at the answer's LOCATION; the caller decides through CanCreateServiceFor and
// CreateServiceFor whether it is kept, and kept services are reported through StatusNotifyAction.
// The search address is UPNP_SEARCH_ADDRESS (environment) or the appSettings key "ManagedUPnP.SearchAddress"
// (host:port), by default the SSDP group.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace ManagedUPnP
{
    public class AutoEventedDiscoveryServices<T> where T : class
    {
        public class CanCreateServiceForEventArgs : EventArgs
        {
            public Service Service { get; internal set; }
            public bool CanCreate { get; set; }
        }

        public class CreateServiceForEventArgs : EventArgs
        {
            public Service Service { get; internal set; }
            public T CreatedAutoService { get; set; }
        }

        public event EventHandler<CanCreateServiceForEventArgs> CanCreateServiceFor;
        public event EventHandler<CreateServiceForEventArgs> CreateServiceFor;
        public event StatusNotifyActionEventHandler StatusNotifyAction;
        public event EventHandler SearchComplete;

        private const int SearchSeconds = 3;
        private readonly string _searchTarget;
        private readonly Dictionary<string, T> _services = new Dictionary<string, T>();
        private readonly Dictionary<string, Device> _devices = new Dictionary<string, Device>();
        private volatile bool _stop;
        private Socket _socket;

        public AutoEventedDiscoveryServices(string searchTarget)
        {
            _searchTarget = searchTarget;
        }

        public bool AsyncRunning { get; private set; }

        public void ReStartAsync()
        {
            StopAsync();
            lock (_services)
            {
                _services.Clear();
                _devices.Clear();
            }
            _stop = false;
            AsyncRunning = true;
            var thread = new Thread(Search) { IsBackground = true, Name = "SSDP search" };
            thread.Start();
        }

        public void StopAsync()
        {
            _stop = true;
            var socket = _socket;
            if (socket != null)
            {
                socket.Close();
            }
        }

        private static IPEndPoint SearchEndPoint()
        {
            string address = Environment.GetEnvironmentVariable("UPNP_SEARCH_ADDRESS") ?? ConfigurationManager.AppSettings["ManagedUPnP.SearchAddress"];
            if (string.IsNullOrEmpty(address))
            {
                address = "239.255.255.250:1900";
            }
            int colon = address.LastIndexOf(':');
            return new IPEndPoint(IPAddress.Parse(address.Substring(0, colon)), int.Parse(address.Substring(colon + 1)));
        }

        private void Search()
        {
            try
            {
                IPEndPoint target = SearchEndPoint();
                using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                {
                    _socket = socket;
                    socket.Bind(new IPEndPoint(IPAddress.Any, 0));
                    string request = "M-SEARCH * HTTP/1.1\r\nHOST: " + target + "\r\nMAN: \"ssdp:discover\"\r\nMX: " + SearchSeconds +
                        "\r\nST: " + _searchTarget + "\r\n\r\n";
                    socket.SendTo(Encoding.ASCII.GetBytes(request), target);

                    DateTime end = DateTime.UtcNow.AddSeconds(SearchSeconds + 1);
                    var buffer = new byte[8192];
                    while (!_stop && DateTime.UtcNow < end)
                    {
                        if (!socket.Poll(200 * 1000, SelectMode.SelectRead))
                        {
                            continue;
                        }
                        EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                        int count = socket.ReceiveFrom(buffer, ref from);
                        OnAnswer(Encoding.ASCII.GetString(buffer, 0, count));
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (SocketException)
            {
            }
            finally
            {
                _socket = null;
                AsyncRunning = false;
            }
            SearchComplete?.Invoke(this, EventArgs.Empty);
        }

        private void OnAnswer(string answer)
        {
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in answer.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }
            string usn, location, st;
            if (!headers.TryGetValue("USN", out usn) || !headers.TryGetValue("LOCATION", out location))
            {
                return;
            }
            headers.TryGetValue("ST", out st);
            lock (_services)
            {
                if (_services.ContainsKey(usn))
                {
                    return;
                }
            }

            Device device = GetDevice(location);
            if (device == null)
            {
                return;
            }
            var service = new Service { Id = usn, ServiceTypeIdentifier = st, Device = device };

            var canCreate = new CanCreateServiceForEventArgs { Service = service };
            CanCreateServiceFor?.Invoke(this, canCreate);
            if (!canCreate.CanCreate)
            {
                return;
            }
            var create = new CreateServiceForEventArgs { Service = service };
            CreateServiceFor?.Invoke(this, create);
            if (create.CreatedAutoService == null)
            {
                return;
            }
            lock (_services)
            {
                _services[usn] = create.CreatedAutoService;
            }
            StatusNotifyAction?.Invoke(this, new StatusNotifyActionEventArgs(NotifyAction.ServiceAdded, create.CreatedAutoService));
        }

        private Device GetDevice(string location)
        {
            lock (_devices)
            {
                Device known;
                if (_devices.TryGetValue(location, out known))
                {
                    return known;
                }
            }
            try
            {
                var uri = new Uri(location);
                var doc = new XmlDocument();
                using (var client = new WebClient())
                {
                    doc.LoadXml(client.DownloadString(uri));
                }
                var ns = new XmlNamespaceManager(doc.NameTable);
                ns.AddNamespace("d", "urn:schemas-upnp-org:device-1-0");
                XmlNode node = doc.SelectSingleNode("/d:root/d:device", ns);
                if (node == null)
                {
                    return null;
                }
                IPAddress address;
                IPAddress[] addresses = IPAddress.TryParse(uri.Host, out address)
                    ? new[] { address }
                    : Dns.GetHostAddresses(uri.Host);
                var device = new Device
                {
                    UniqueDeviceName = node.SelectSingleNode("d:UDN", ns)?.InnerText,
                    FriendlyName = node.SelectSingleNode("d:friendlyName", ns)?.InnerText,
                    IsRootDevice = true,
                    DocumentURL = location,
                    RootHostName = uri.Host,
                    RootHostAddresses = addresses
                };
                lock (_devices)
                {
                    _devices[location] = device;
                }
                return device;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
