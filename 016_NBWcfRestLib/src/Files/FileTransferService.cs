/*
 * Hosts the FileTransfer endpoints on a listener created by the NBNetworkLib factory for the given
 * port. Start creates the listener once, starts it, publishes connection info and subscribes to
 * network change events; Close undoes these steps and stops WifiStatus. Connection info holds the
 * host name, the listener addresses, the port and the service name. It is rebuilt on start, on
 * each network change and on each read of ConnectionInfoJson, and is stored in WifiStatus as JSON.
 * GetTargetPath and SetTargetPath pass straight to ServiceInfo, whose target path FileTransfer
 * requires before serving most requests.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.ServiceModel;
using LitJson;

using NBService;
using NBWcfRestLib.WifiControl;
using NBNetworkLib;

namespace NBWcfRestLib.Files
{
    public class FileTransferService
    {
        private IFactory _factory;
        private IListener _listener;

        public FileTransferService(int port)
        {
            Port = port;
            _factory = new NBNetworkLib.Factory();
        }

        private string ServiceName { get { return "Files"; } }
        private Type ServiceType { get { return typeof(FileTransfer); } }

        private int Port { get; set; }

        public static string GetTargetPath()
        {
            return ServiceInfo.GetTargetPath();
        }

        public static void SetTargetPath(string targetPath)
        {
            ServiceInfo.SetTargetPath(targetPath);
        }

        public Uri BaseAddress { get; private set; }
        public ServiceConnectionInfo ConnectionInfo { get; private set; }
        public string ConnectionInfoJson
        {
            get
            {
                RefreshConnectInfo();
                return JsonMapper.ToJson(ConnectionInfo);
            }
        }

        public void Start()
        {
            try
            {
                if (_listener == null)
                {
                    // The listener is created only once and reused by later Start calls.
                    _listener = _factory.CreateListener(Port, typeof(IFileTransfer), typeof(FileTransfer));
                }

                // Returning when already listening keeps a second Start from adding the network
                // event handlers twice.
                if (_listener.IsListening)
                {
                    return;
                }

                _listener.Start();

                // Connection info is built after the listener has started, from its
                // LocalIPAddresses.
                RefreshConnectInfo();
                NetworkChange.NetworkAddressChanged += AddressChangedCallback;
                NetworkChange.NetworkAvailabilityChanged += NetworkAvailabilityChangedCallback;
            }
            catch (Exception ex)
            {
                // Failures are logged and Start returns normally, so the caller cannot tell from
                // the call whether listening began.
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
                return;
            }

        }

        public void Close()
        {
            if (_listener == null)
            {
                return;
            }

            try
            {
                // Handlers are removed even when the listener is no longer listening, matching the
                // subscription made in Start.
                NetworkChange.NetworkAddressChanged -= AddressChangedCallback;
                NetworkChange.NetworkAvailabilityChanged -= NetworkAvailabilityChangedCallback;

                if (_listener.IsListening)
                {
                    _listener.Stop();
                    _listener.Close();
                }

                // WifiStatus is stopped whether or not the listener was listening.
                if (WifiStatus.Instance != null)
                {
                    WifiStatus.Instance.StopWorking();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Any failure leaves the previous ConnectionInfo in place, which is null if no refresh has
        /// succeeded yet.
        /// </summary>
        private void RefreshConnectInfo()
        {
            try
            {
                string hostName = Dns.GetHostName();
                string[] ips = _listener.LocalIPAddresses.Select(item => item.ToString()).ToArray();


                ServiceConnectionInfo connectionInfo = new ServiceConnectionInfo()
                {
                    ServicePort = Port,
                    HostName = hostName,
                    Addresses = ips,
                    ServiceName = ServiceName,
                };

                ConnectionInfo = connectionInfo;
                WifiStatus.Instance.ConnectionInfoString = JsonMapper.ToJson(ConnectionInfo);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Both network callbacks rebuild connection info and pass it to WifiStatus, and both do
        /// nothing before a listener exists.
        /// </summary>
        private void AddressChangedCallback(object sender, EventArgs e)
        {
            if (_listener == null)
            {
                return;
            }
            try
            {
                RefreshConnectInfo();

                WifiStatus.Instance.OnWifiConnectionInfoModified(ConnectionInfo);
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }

        }

        private void NetworkAvailabilityChangedCallback(object sender, EventArgs e)
        {
            if (_listener == null)
            {
                return;
            }

            try
            {
                RefreshConnectInfo();

                WifiStatus.Instance.OnWifiConnectionInfoModified(ConnectionInfo);
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }
        }
    }
}
