/*
 * Keeps the process-wide list of Wi-Fi devices, keyed by the pair of Id and ModelName, and reports
 * changes through static events. Connect and disconnect calls add or remove entries; backup,
 * restore and remove-backup start and end calls set a device's state, registering it first if
 * unknown. A change in the host's addresses drops devices whose IP is no longer among them, and a
 * timer clears the whole list once no device operation has been recorded for ten minutes. The list
 * is shared across threads and guarded by _lockDevicesInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using NBService;


namespace NBWcfRestLib.WifiControl
{
    public class WifiStatus
    {
        /// <summary>
        /// Handler signatures for the static events below; device events carry host IP, id and
        /// model name, and the operation events also carry the operation type.
        /// </summary>
        public delegate void WifiConnectionInfoChangeEventHandle(object sender, WifiConnectionInfoEventArgs ev);
        public delegate void WifiDeviceConnectedEventHandler(object sender, WifiDeviceEventArgs ev);
        public delegate void WifiDeviceDisconnectedEventHandler(object sender, WifiDeviceEventArgs ev);
        public delegate void WifiOperationEndedEventHandler(object sender, WifiDeviceEventArgs ev);
        public delegate void WifiOperationStartedEventHandler(object sender, WifiDeviceEventArgs ev);

        /// <summary>
        /// The idle check runs every 300 s against a 600 s limit, so an idle list is cleared 600 to
        /// 900 s after the last operation: with that operation just after a tick at 0 s, the check
        /// at 600 s sees slightly under 600 s and the one at 900 s clears.
        /// </summary>
        private const int nMaxTimerIntervalSeconds = 300;           //300s

        /// <summary>
        /// Text handed to the connection-info event; it is not derived from the
        /// ServiceConnectionInfo passed in.
        /// </summary>
        public string ConnectionInfoString { get; set; }
        public bool IsPCMovingBackup
        {
            get; set;
        }

        /// <summary>
        /// Events are static, so handlers subscribe on the type; the sender passed is always the
        /// singleton.
        /// </summary>
        public static event WifiConnectionInfoChangeEventHandle WifiConnectionInfoChangeAction;
        public static event WifiDeviceConnectedEventHandler WifiDeviceConnectedAction;
        public static event WifiDeviceDisconnectedEventHandler WifiDeviceDisconnectedAction;
        public static event WifiOperationStartedEventHandler WifiOperationStartedAction;
        public static event WifiOperationEndedEventHandler WifiOperationEndedAction;

        /// <summary>
        /// Built by the static initializer, so the first use of the type also starts the idle
        /// timer.
        /// </summary>
        private static readonly WifiStatus instance = new WifiStatus();
        public static WifiStatus Instance
        {
            get
            {
                return instance;
            }
        }

        private WifiStatus()
        {
            CreateTimer();
        }

        /// <summary>
        /// Entries are matched on Id and ModelName together; HostIp and DeviceState are data, not
        /// part of the key.
        /// </summary>
        private List<WifiDeviceInformation> _connectedDevices = new List<WifiDeviceInformation>();
        private object _lockDevicesInfo = new object();

        private Timer _timer = null;
        private readonly int nMaxIntervalSeconds = 600;                                     //10mins
        /// <summary>
        /// Local time, compared with DateTime.Now in TimeAction; UpdateDeviceOperationTime is the
        /// only place that moves it forward.
        /// </summary>
        private DateTime _lastOperationTime = DateTime.Now;

        /// <summary>
        /// Raises the info-change event, logs the new addresses, then disconnects every listed
        /// device whose HostIp is not among them.
        /// </summary>
        public void OnWifiConnectionInfoModified(ServiceConnectionInfo connectInfo)
        {
            if (WifiConnectionInfoChangeAction != null)
            {
                WifiConnectionInfoChangeAction(this, new WifiConnectionInfoEventArgs(this.ConnectionInfoString));
            }

            string sDump = string.Format("OnWifiConnectionInfoModified, ServiceName:{0}, HostName:{1}, ServicePort:{2}", connectInfo.ServiceName, connectInfo.HostName, connectInfo.ServicePort);
            
            if (connectInfo.Addresses != null)
            {
                if (connectInfo.Addresses.Length > 0)
                {
                    foreach (string strIp in connectInfo.Addresses)
                    {
                        ServiceLogImpl.DefaultLogger.DebugFormat("=== Addresses:{0}", strIp);
                    }
                }
            }
            //移除不存在的IP
            List<WifiDeviceInformation> connectedDevices = _connectedDevices.ToList<WifiDeviceInformation>();
            // Iterates a copy because OnDeviceDisconnected removes entries from the live list.
            for (int i = 0; i < connectedDevices.Count; i++)
            {
                string strLog = string.Format("Connected device, Id:{0}, ModelName:{1}, HostIp:{2}, DeviceState:{3}", connectedDevices[i].Id, connectedDevices[i].ModelName, connectedDevices[i].HostIp, connectedDevices[i].DeviceState);
                ServiceLogImpl.DefaultLogger.Debug(strLog);
                // A device with an empty HostIp is always kept, since IsIpExisted returns true for
                // it.
                if (!IsIpExisted(connectInfo, connectedDevices[i].HostIp))
                {
                    ServiceLogImpl.DefaultLogger.DebugFormat("IP Address is not existed, disconnect it. {0}", connectedDevices[i].HostIp);
                    OnDeviceDisconnected(connectedDevices[i].HostIp, connectedDevices[i].Id, connectedDevices[i].ModelName);
                }
            }
        }

        private bool IsIpExisted(ServiceConnectionInfo connectInfo, string hostIp)
        {
            if (string.IsNullOrEmpty(hostIp)) return true;  //为了兼容服务重启之前的操作

            bool bIsExisted = false;
            if (connectInfo.Addresses != null)
            {
                if (connectInfo.Addresses.Length > 0)
                {
                    foreach (string strIP in connectInfo.Addresses)
                    {
                        if (string.Compare(strIP, hostIp) == 0)
                        {
                            bIsExisted = true;
                            break;
                        }
                    }
                }
            }
            return bIsExisted;
        }

        /// <summary>
        /// Adds the device only if its Id and ModelName pair is not listed yet, so a known device
        /// keeps its old HostIp. The connected event fires outside the lock and only for a new
        /// entry.
        /// </summary>
        public void OnDeviceConnected(string hostIp, string deviceId, string deviceModelName)
        {
            bool bNewDeviceConnected = false;
            lock (_lockDevicesInfo)
            {
                if (!IsDeviceConnected(deviceId, deviceModelName))
                {
                    bNewDeviceConnected = true;
                    _connectedDevices.Add(new WifiDeviceInformation() { HostIp = hostIp, Id = deviceId, ModelName = deviceModelName, DeviceState = WifiDeviceState.StateIsConnnected });
                }
            }
            if (bNewDeviceConnected && WifiDeviceConnectedAction != null)
            {
                WifiDeviceConnectedAction(this, new WifiDeviceEventArgs(hostIp, deviceId, deviceModelName));
            }
        }

        /// <summary>
        /// Removes the first entry with the same Id and ModelName; the disconnected event fires
        /// even when nothing matched.
        /// </summary>
        public void OnDeviceDisconnected(string hostIp, string deviceId, string deviceModelName)
        {
            lock (_lockDevicesInfo)
            {
                for (int i = 0; i < _connectedDevices.Count; i++)
                {
                    if (deviceId == _connectedDevices[i].Id && deviceModelName == _connectedDevices[i].ModelName)
                    {
                        _connectedDevices.RemoveAt(i);
                        break;
                    }
                }
            }
            if (WifiDeviceDisconnectedAction != null)
            {
                WifiDeviceDisconnectedAction(this, new WifiDeviceEventArgs(hostIp, deviceId, deviceModelName));
            }
        }

        /// <summary>
        /// Each start and end notification below sets the state through SetDeviceState and then
        /// raises the operation event; end calls return the device to the connected state.
        /// </summary>
        public void OnBackupStarted(string hostIp, string deviceId, string deviceModelName)
        {
            SetDeviceState(hostIp, deviceId, deviceModelName, WifiDeviceState.StateIsBackingUp);
            if (WifiOperationStartedAction != null)
            {
                WifiOperationStartedAction(this, new WifiDeviceEventArgs(hostIp, deviceId, deviceModelName, WifiDeviceOperationType.OperationBackup));
            }
        }

        public void OnBackupEnded(string hostIp, string deviceId, string deviceModelName)
        {
            SetDeviceState(hostIp, deviceId, deviceModelName, WifiDeviceState.StateIsConnnected);
            if (WifiOperationEndedAction != null)
            {
                WifiOperationEndedAction(this, new WifiDeviceEventArgs(hostIp, deviceId, deviceModelName, WifiDeviceOperationType.OperationBackup));
            }
        }

        public void OnRestoreStarted(string hostIp, string deviceId, string deviceModelName)
        {
            SetDeviceState(hostIp, deviceId, deviceModelName, WifiDeviceState.StateIsRestoring);
            if (WifiOperationStartedAction != null)
            {
                WifiOperationStartedAction(this, new WifiDeviceEventArgs(hostIp, deviceId, deviceModelName, WifiDeviceOperationType.OperationRestore));
            }
        }

        public void OnRestoreEnded(string hostIp, string deviceId, string deviceModelName)
        {
            SetDeviceState(hostIp, deviceId, deviceModelName, WifiDeviceState.StateIsConnnected);
            if (WifiOperationEndedAction != null)
            {
                WifiOperationEndedAction(this, new WifiDeviceEventArgs(hostIp, deviceId, deviceModelName, WifiDeviceOperationType.OperationRestore));
            }
        }

        public void OnRemoveBackupStarted(string hostIp, string deviceId, string deviceModelName)
        {
            SetDeviceState(hostIp, deviceId, deviceModelName, WifiDeviceState.StateIsRemoving);
            if (WifiOperationStartedAction != null)
            {
                WifiOperationStartedAction(this, new WifiDeviceEventArgs(hostIp, deviceId, deviceModelName, WifiDeviceOperationType.OperationRemoveBackup));
            }
        }

        public void OnRemoveBackupEnded(string hostIp, string deviceId, string deviceModelName)
        {
            SetDeviceState(hostIp, deviceId, deviceModelName, WifiDeviceState.StateIsConnnected);
            if (WifiOperationEndedAction != null)
            {
                WifiOperationEndedAction(this, new WifiDeviceEventArgs(hostIp, deviceId, deviceModelName, WifiDeviceOperationType.OperationRemoveBackup));
            }
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so the lock covers only the return and
        /// later changes here show through the result.
        /// </summary>
        public List<WifiDeviceInformation> GetConnectedDevices()
        {
            lock (_lockDevicesInfo)
            {
                return _connectedDevices;
            }
        }

        /// <summary>
        /// A pair that is not listed reports StateIsDisconnected.
        /// </summary>
        public WifiDeviceState GetDeviceState(string deviceId, string deviceModelName)
        {
            lock (_lockDevicesInfo)
            {
                for (int i = 0; i < _connectedDevices.Count; i++)
                {
                    if (deviceId == _connectedDevices[i].Id && deviceModelName == _connectedDevices[i].ModelName)
                    {
                        return _connectedDevices[i].DeviceState;
                    }
                }
            }
            return WifiDeviceState.StateIsDisconnected;
        }

        /// <summary>
        /// Registers the device first, so an operation notice for an unknown device adds it and
        /// raises the connected event before its state is set; the two steps take the lock
        /// separately.
        /// </summary>
        private void SetDeviceState(string hostIp, string deviceId, string deviceModelName, WifiDeviceState state)
        {
            OnDeviceConnected(hostIp, deviceId, deviceModelName);
            lock (_lockDevicesInfo)
            {
                for (int i = 0; i < _connectedDevices.Count; i++)
                {
                    if (deviceId == _connectedDevices[i].Id && deviceModelName == _connectedDevices[i].ModelName)
                    {
                        _connectedDevices[i].DeviceState = state;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Takes no lock of its own; OnDeviceConnected calls it while holding _lockDevicesInfo.
        /// </summary>
        private bool IsDeviceConnected(string deviceId, string deviceModelName)
        {
            bool bIsConnected = false;
            for (int i = 0; i < _connectedDevices.Count; i++)
            {
                if (deviceId == _connectedDevices[i].Id && deviceModelName == _connectedDevices[i].ModelName)
                {
                    bIsConnected = true;
                    break;
                }
            }
            return bIsConnected;
        }

        /// <summary>
        /// AutoReset keeps the timer firing every 300 s until StopTimer; creation errors are only
        /// logged.
        /// </summary>
        private void CreateTimer()
        {
            try
            {
                if (_timer == null)
                {
                    _timer = new Timer(nMaxTimerIntervalSeconds * 1000);
                    _timer.AutoReset = true;
                    _timer.Elapsed += new ElapsedEventHandler(TimeAction);
                    _timer.Start();
                }

            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }
        }

        /// <summary>
        /// Stops and disposes the idle timer; CreateTimer runs only from the constructor, so the
        /// idle check stays off afterwards.
        /// </summary>
        public void StopWorking()
        {
            StopTimer();
        }

        private void StopTimer()
        {
            try
            {
                if (_timer != null)
                {
                    _timer.Stop();
                    _timer.Dispose();
                    _timer = null;
                }
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }
        }

        //超时未收到任何设备操作则认为所有设备断开
        private void TimeAction(object sender, ElapsedEventArgs e)
        {
            try
            {
                lock (_lockDevicesInfo)
                {
                    // Nothing to do when the list is empty or an operation was recorded within the
                    // last 600 s.
                    if (_connectedDevices.Count == 0) return;
                    if ((DateTime.Now - _lastOperationTime).TotalSeconds < nMaxIntervalSeconds) return;

                    // Disconnected events are raised inside the lock, one per listed device with
                    // an empty host IP, and only then is the list cleared.
                    if (WifiDeviceDisconnectedAction != null)
                    {
                        for (int i = 0; i < _connectedDevices.Count; i++)
                        {
                            WifiDeviceDisconnectedAction(this, new WifiDeviceEventArgs(string.Empty, _connectedDevices[i].Id, _connectedDevices[i].ModelName));
                        }
                    }
                    _connectedDevices.Clear();
                }
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }
        }

        /// <summary>
        /// Restarts the idle clock without touching the device list; the timer clears the list only
        /// after this has gone uncalled for 600 s.
        /// </summary>
        public void UpdateDeviceOperationTime()
        {
            try
            {
                lock (_lockDevicesInfo)
                {
                    _lastOperationTime = DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }
        }
    }
}
