/*
 * Keeps a duplex WCF client to the local Wi-Fi control service and hands out that service's
 * connection string in encrypted form. StartWifiServiceClient checks the Windows service through
 * NBServiceController and, when _isServiceValid is true, creates the client and asks the service
 * to open its firewall port. GetConnectionInfo is called once a device passes authorization. Any
 * failed remote call tears the client down through StopWifiServiceClient, so the next start builds
 * a fresh one. The service's callbacks arrive on this object and are only logged.
 */
using System;
using System.ServiceModel;
using AirLinkService.WifiControlService;
using BackItUp.Modules.Home.SmartPhone;
using Utilities.Common;

namespace AirLinkService
{
    class WifiSyncController : IWifiControlServiceCallback
    {
        private const string EncryptKey = "ENCRYPTION_KEY_PLACEHOLDER";

        /// <summary>
        /// Created lazily on first access through Instance; the private constructor means Instance
        /// is the only way to get one.
        /// </summary>
        private static WifiSyncController instance;
        public static WifiSyncController Instance
        {
            get
            {
                instance = instance == null ? new WifiSyncController() : instance;
                return instance;
            }
        }

        /// <summary>
        /// Null until StartWifiServiceClient succeeds and again after StopWifiServiceClient; each
        /// caller checks for null, so calls made before a start return empty or do nothing.
        /// </summary>
        private WifiControlServiceClient _wifiServiceClient = null;
        private bool _isServiceValid = false;

        private WifiSyncController()
        {
        }

        public string GetConnectionInfo()
        {
            string cnnStr = string.Empty;
            try
            {
                if (_wifiServiceClient != null)
                {
                    var connectionString = _wifiServiceClient.GetConnnectionString();
                    if (!string.IsNullOrEmpty(connectionString))
                    {
                        // Only a non-empty string from the service is encrypted; otherwise the
                        // result stays empty.
                        cnnStr = EncryptString(connectionString);
                        _isServiceValid = true;
                    }
                }
            }
            catch (Exception)
            {
                _isServiceValid = false;
                // Any failed remote call drops the client, so later calls return empty until
                // StartWifiServiceClient builds a new one.
                StopWifiServiceClient();
            }

            return cnnStr;
        }

        private void GetConnectedDevices()
        {
            try
            {
                if (_wifiServiceClient != null)
                {
                    var deviceInfos = _wifiServiceClient.GetConnectedDevices();
                    foreach (var item in deviceInfos)
                    {
                    }
                    _isServiceValid = true;
                }
            }
            catch (Exception)
            {
                _isServiceValid = false;
                StopWifiServiceClient();
            }
        }

        public void StartWifiServiceClient()
        {
            try
            {
                var sc = new NBServiceController(NBServiceController.NBServiceName);
                // Taken from the controller's running flag as read in its constructor.
                _isServiceValid = sc.IsServiceRunning;
                if (sc.IsServiceInstalled)
                {
                    if (!sc.IsServiceRunning)
                    {
                        sc.WaitServiceStarted();
                    }
                }
                if (_isServiceValid)
                {
                    // An existing client is reused, so calling start again does not open a second
                    // channel.
                    if (_wifiServiceClient == null)
                    {
                        // InstanceContext wraps this object so the service's callbacks reach the
                        // IWifiControlServiceCallback methods below; the client takes its endpoint
                        // from the application configuration.
                        var ctx = new InstanceContext(this);
                        _wifiServiceClient = new WifiControlServiceClient(ctx);
                        _wifiServiceClient.AddServicePortToWinFireWall();
                    }
                }
            }
            catch (Exception)
            {
                StopWifiServiceClient();
                _isServiceValid = false;
            }
        }

        private void StopWifiServiceClient()
        {
            try
            {
                if (_wifiServiceClient != null)
                {
                    // Abort tears the channel down without waiting, and the catch still clears the
                    // field if either call throws.
                    _wifiServiceClient.Abort();
                    _wifiServiceClient.Close();
                    _wifiServiceClient = null;
                }
                _isServiceValid = false;
            }
            catch (Exception)
            {
                _wifiServiceClient = null;
            }
        }

        private string EncryptString(string unEncryptedString)
        {
            // Null or empty input returns empty without calling NBEncryption.
            if (String.IsNullOrEmpty(unEncryptedString))
                return string.Empty;

            // Encrypted with the class's constant key.
            return NBEncryption.EncrypteString(unEncryptedString, EncryptKey);
        }

        /// <summary>
        /// One-way callbacks from the service; they only log and change no state here.
        /// </summary>
        public void WifiDeviceConnected(string deviceId, string deviceModelName)
        {
            Console.WriteLine(string.Format("/++++++++ Wifi device connected, deviceId:{0}, deviceModelName:{1} ++++++++/", deviceId, deviceModelName));
        }

        public void WifiDeviceDisconnected(string deviceId, string deviceModelName)
        {
            Console.WriteLine(string.Format("/------ Wifi device disconnect, deviceId:{0}, deviceModelName:{1} -------/", deviceId, deviceModelName));
        }

        public void WifiDeviceOperationStarted(string deviceId, string deviceModelName, WifiDeviceOperationType operationType)
        {
            Console.WriteLine(string.Format("/+++++ Wifi device operation started, deviceId:{0}, deviceModelName:{1},OpertionType:{2}  +++++++/", deviceId, deviceModelName, operationType));
        }

        public void WifiDeviceOperationEnded(string deviceId, string deviceModelName, WifiDeviceOperationType operationType)
        {
            Console.WriteLine(string.Format("/------ Wifi device operation ended, deviceId:{0}, deviceModelName:{1},OpertionType:{2}  -------/", deviceId, deviceModelName, operationType));
        }

        public void WifiConnectionInfoStringModified(string newConnectionInfoString)
        {
            // The new string is neither stored nor logged; the next GetConnectionInfo fetches it
            // from the service again.
            Console.WriteLine("/******* WifiConnectionInfoStringModified ******/");
        }
    }
}
