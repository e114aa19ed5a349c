/*
 * Exposes the Wi-Fi device service to duplex clients, with one instance per session. Each instance
 * takes the client's callback channel when it is created inside a WCF call. It subscribes to the
 * static device and connection events of WifiStatus and forwards each event to that one client.
 * Because the events are static, they keep every subscribed instance reachable until the handlers
 * are removed when the client channel closes. The request methods simply pass through to
 * WifiStatus.Instance and to the target path stored by ServiceInfo.
 */
using System;
using System.Collections.Generic;

using System.ServiceModel;
using NBService;


namespace NBWcfRestLib.WifiControl
{
    /// <summary>
    /// Service implementation
    /// </summary>
    [ServiceBehavior( InstanceContextMode = System.ServiceModel.InstanceContextMode.PerSession )]
    public class WifiControlService : NBWcfRestLib.WifiControl.IWifiControlService
    {
        /// <summary>
        /// The client's duplex callback proxy; every event handler below sends to it.
        /// </summary>
        IWifiServiceCallback _wifiServiceCallback;
        WifiStatus _wifiStatus = WifiStatus.Instance;

        #region Constructor
        /// <summary>
        /// WifiControlService
        /// </summary>
        public WifiControlService()
        {
            // Get client's callback channel.   
            _wifiServiceCallback = OperationContext.Current.GetCallbackChannel<IWifiServiceCallback>();

            // These are static events and every live session adds its own handlers, so one
            // WifiStatus event reaches all connected clients.
            WifiStatus.WifiDeviceConnectedAction += OnWifiDeviceConnected;
            WifiStatus.WifiDeviceDisconnectedAction += OnWifiDeviceDisconnected;

            WifiStatus.WifiOperationStartedAction += OnWifiDeviceOperationStarted;
            WifiStatus.WifiOperationEndedAction += OnWifiDeviceOperationEnded;

            WifiStatus.WifiConnectionInfoChangeAction += OnWifiConnectionInfoStringChanged;

            // Subscribe to the client's Closing and Closed events.            
            ICommunicationObject channel = _wifiServiceCallback as ICommunicationObject;
            // Closing is hooked but does nothing; unsubscribing happens on Closed.
            channel.Closing += EventService_Closing;
            channel.Closed += EventService_Closed;
        }

        /// <summary>
        /// The static event subscriptions keep this instance alive, so the finalizer can only run
        /// once those handlers have been removed elsewhere, normally by the Closed handler.
        /// </summary>
        ~WifiControlService()
        {
            StopCallback();
        }

        #region IDisposable Members

        /// <summary>
        /// Removes all five subscriptions made in the constructor. This list must match the
        /// constructor's, or a closed session keeps receiving events and stays in memory.
        /// </summary>
        private void StopCallback()
        {
            try
            {
                WifiStatus.WifiDeviceConnectedAction -= OnWifiDeviceConnected;
                WifiStatus.WifiDeviceDisconnectedAction -= OnWifiDeviceDisconnected;

                WifiStatus.WifiOperationStartedAction -= OnWifiDeviceOperationStarted;
                WifiStatus.WifiOperationEndedAction -= OnWifiDeviceOperationEnded;

                WifiStatus.WifiConnectionInfoChangeAction -= OnWifiConnectionInfoStringChanged;
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }
        }
        #endregion

        #region Event Handling

        private void EventService_Closing(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs once the client channel has closed and detaches this session from WifiStatus, so
        /// later events are not sent to a dead channel.
        /// </summary>
        private void EventService_Closed(object sender, EventArgs e)
        {
            StopCallback();
        }

        #endregion
        #endregion

        #region Instance events
        /// <summary>
        /// Each handler forwards the event to the client, then logs and swallows any exception,
        /// such as from a faulted channel. Without this, the exception would escape into the code
        /// raising the WifiStatus event and stop the remaining handlers, and so other sessions,
        /// from being called.
        /// </summary>
        private void OnWifiDeviceConnected(object sender, WifiDeviceEventArgs e)
        {
            try
            {
                _wifiServiceCallback.WifiDeviceConnected(e.DeviceId, e.DeviceModelName);
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }
        }

        private void OnWifiDeviceDisconnected(object sender, WifiDeviceEventArgs e)
        {
            try
            {
                _wifiServiceCallback.WifiDeviceDisconnected(e.DeviceId, e.DeviceModelName);
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }
        }

        private void OnWifiDeviceOperationStarted(object sender, WifiDeviceEventArgs e)
        {
            try
            {
                // The operation handlers pass OperationType on; the connect and disconnect
                // handlers do not.
                _wifiServiceCallback.WifiDeviceOperationStarted(e.DeviceId, e.DeviceModelName, e.OperationType);
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }
        }

        private void OnWifiDeviceOperationEnded(object sender, WifiDeviceEventArgs e)
        {
            try
            {
                _wifiServiceCallback.WifiDeviceOperationEnded(e.DeviceId, e.DeviceModelName, e.OperationType);
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }
        }

        private void OnWifiConnectionInfoStringChanged(object sender, WifiConnectionInfoEventArgs e)
        {
            try
            {
                _wifiServiceCallback.WifiConnectionInfoStringModified(e.ConnectionInfoString);
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }
        }


        #endregion

        #region Wifi interface
        public string GetConnnectionString()
        {
            return WifiStatus.Instance.ConnectionInfoString;
        }

        /// <summary>
        /// Hands off to ServiceInfo, so an empty path is ignored and errors are only logged; the
        /// client is told of neither.
        /// </summary>
        public void SetTargetPath(string targetPath)
        {
            ServiceInfo.SetTargetPath(targetPath);
        }

        /// <summary>
        /// Returns null if the settings cannot be read.
        /// </summary>
        public string GetTargetPath()
        {
            return ServiceInfo.GetTargetPath();
        }


        /// <summary>
        /// Only changes IsPCMovingBackup on the shared WifiStatus singleton, which every session
        /// sees.
        /// </summary>
        public void StartMovingBackups()
        {
            WifiStatus.Instance.IsPCMovingBackup = true;
        }

        public void StopMovingBackups()
        {
            WifiStatus.Instance.IsPCMovingBackup = false;
        }

        public List<WifiDeviceInformation> GetConnectedDevices()
        {
            return WifiStatus.Instance.GetConnectedDevices();
        }

        public WifiDeviceState GetDeviceState(string deviceId, string deviceModelName)
        {
            return WifiStatus.Instance.GetDeviceState(deviceId, deviceModelName);
        }

        public void AddServicePortToWinFireWall()
        {
// don't think we have to add port to winfirewall anymore, but we need to responde  to call.
        }
        
        /// <summary>
        /// Always reports not blocked, without consulting WindowsFirewallHelper.IsBlockedByFW.
        /// </summary>
        public bool IsBlockedByFireWall()
        {
            return false;
        }
        #endregion
    }



    /// <summary>
    /// Event Data
    /// </summary>
    public class WifiDeviceEventArgs : EventArgs
    {
        private readonly string _deviceId;
        private readonly string _deviceModelName;
        private readonly string _hostIp;

        /// <summary>
        /// Left at the enum's default (value 0) when the three-argument constructor is used.
        /// </summary>
        private readonly WifiDeviceOperationType _operationType;

        /// <summary>
        /// WifiDeviceEventArgs
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="deviceModelName"></param>
        /// <param name="hostIp"></param>
        public WifiDeviceEventArgs(string hostIp, string deviceId, string deviceModelName)
        {
            _hostIp = hostIp;
            _deviceId = deviceId;
            _deviceModelName = deviceModelName;
        }

        /// <summary>
        /// For operation start and end events, which carry an operation type.
        /// </summary>
        public WifiDeviceEventArgs(string hostIp, string deviceId, string deviceModelName, WifiDeviceOperationType operationType)
        {
            _hostIp = hostIp;
            _deviceId = deviceId;
            _deviceModelName = deviceModelName;
            _operationType = operationType;
        }

        /// <value>
        /// The device id.
        /// </value>
        public string DeviceId { get { return _deviceId; } }

        /// <summary>
        /// Gets the host ip.
        /// </summary>
        /// <value>
        /// The host ip.
        /// </value>
        public string HostIp { get { return _hostIp; } }

        /// <value>
        /// The name of the device model.
        /// </value>
        public string DeviceModelName { get { return _deviceModelName; } }

        public WifiDeviceOperationType OperationType { get { return _operationType; } }
    }



    /// <summary>
    /// Carries the new connection info string, which the service passes to its client through
    /// WifiConnectionInfoStringModified.
    /// </summary>
    public class WifiConnectionInfoEventArgs : EventArgs
    {
        private readonly string _connectionInfoStr;

        public WifiConnectionInfoEventArgs(string connectionInfoStr)
        {
            _connectionInfoStr = connectionInfoStr;
        }

        /// <value>
        /// The connection info string.
        /// </value>
        public string ConnectionInfoString { get { return _connectionInfoStr; } }
    }
}
