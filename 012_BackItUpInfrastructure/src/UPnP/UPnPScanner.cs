/*
 * Runs UPnP share discovery on one background STA thread owned by a single shared instance. The
 * thread loops: each pass calls ScanUpnp and then blocks on _scanEvent until StartUPnPScanning
 * sets the running flag and signals it. A scan creates a native wrapper and lets it run for about
 * fifteen one-second ticks, or until StopUPnPScanning pushes the tick counter to its limit; it
 * then stops and disposes the wrapper. Native found-item callbacks add de-duplicated shares to
 * CollectionUPnPDevices and raise UPnPDeviceFound. Finishing clears the running flag and raises
 * UPnPScanFinish on the UI dispatcher, and state shared between threads is guarded by lock(this).
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using BackItUp.NLogger;
using BackItUp.Infrastructure.UPnP;

namespace BackItUp.Infrastructure.UPnP
{
    public class UPnPScanner
    {
        public delegate void UPnPDeviceFoundHandler(int nDeviceCount);
        public delegate void UPnPScanFinishHandler();

        public event UPnPDeviceFoundHandler UPnPDeviceFound;
        public event UPnPScanFinishHandler UPnPScanFinish;

        // nupnpscan
        private NativeNUPnPScanWrapper _upnpScanWrapper;
        private bool _isUPnPScanRunning = false;
        /// <summary>
        /// Counts the elapsed one-second ticks of the current scan; StopUPnPScanning sets it to the
        /// limit so the wait ends early.
        /// </summary>
        private int _upnpScanTime = 0;
        private const int UPNP_SCAN_TIME = 15;
        private Thread _upnpScanThread;
        /// <summary>
        /// Replaced by UPnPScanCallback in the constructor; being a field, it keeps the delegate
        /// handed to native code reachable.
        /// </summary>
        public UPnPScan_Callback _fnCallback = (IntPtr a, UPnPScanEvent d, IntPtr e, ref NUPnPDeviceInfo f) =>
        {
            return 0;
        };
        /// <summary>
        /// Starts unsignalled, so after its first pass the dispatch thread waits until a scan is
        /// requested.
        /// </summary>
        private ManualResetEvent _scanEvent = new ManualResetEvent(false);
        protected bool _isExit;
        private ObservableCollection<UPnPDeviceInfo> collectionUPnPDevices = new ObservableCollection<UPnPDeviceInfo>();

        private UPnPScanner()
        {
            // Assigned before Init starts the thread, so any wrapper that thread builds gets the
            // real callback.
            _fnCallback = UPnPScanCallback;

            //init
            Init();
        }

        /// <summary>
        /// The instance is created once, through the nested class's static initializer, and its
        /// constructor starts the scan thread.
        /// </summary>
        public static UPnPScanner Instance { get { return Nested.instance; } }

        private class Nested
        {
            internal static readonly UPnPScanner instance = new UPnPScanner();
        }

        /// <summary>
        ///  初始化UPnP扫描
        /// </summary>
        public bool Init()
        {
            lock (this)
            {
                _isExit = false;
                _scanEvent.Reset();
                // Each call starts a new dispatch thread; as a background thread it does not keep
                // the process alive.
                _upnpScanThread = new Thread(DispatchProc);
                _upnpScanThread.IsBackground = true;
                _upnpScanThread.Name = "UPNP scan Dispatch Task Thread";
                _upnpScanThread.SetApartmentState(ApartmentState.STA);
                _upnpScanThread.Start();
            }
            return true;
        }

        private void DispatchProc()
        {
            // The first pass runs before any request; with the flag false it only reports finished
            // and goes back to the wait.
            while (!_isExit)
            {
                ScanUpnp();
                _scanEvent.WaitOne();
            }
        }

        /// <summary>
        /// 开始扫描
        /// </summary>
        private void ScanUpnp()
        {
            LogHelper.UILogger.DebugFormat("UPnPScanner == ScanUpnp Enter, [{0}]", IsUPnPScanRunning);
            lock (this)
            {
                // The reset happens inside the lock, before the flag check. A Start that arrives
                // after this point signals the event again, so when this pass ends the loop comes
                // straight back for another pass, which checks the flag afresh.
                _scanEvent.Reset();
                if (!IsUPnPScanRunning)
                {
                    LogHelper.UILogger.Debug("UPnPScanner == ScanUpnp Leave 1");
                    ScanFinished();
                    return;
                }

                _upnpScanTime = 0;
            }

            collectionUPnPDevices.Clear();

            _upnpScanWrapper = new NativeNUPnPScanWrapper(_fnCallback);

            LogHelper.UILogger.Debug("UPnPScanner == ScanUpnp StartScan");
            _upnpScanWrapper.StartScan();

            //scan upnp 定时器，用来控制upnp的扫描，最多扫描 15S
            do
            {
                // Ticks once a second: after the fifteenth increment the counter equals
                // UPNP_SCAN_TIME and the loop ends, about fifteen seconds in. If StopUPnPScanning
                // already set it to 15, the next increment makes 16 and the loop ends after at
                // most one more sleep.
                lock (this)
                {
                    _upnpScanTime++;
                }
                Thread.Sleep(1000);
            } while (_upnpScanTime < UPNP_SCAN_TIME);
            LogHelper.UILogger.Debug("UPnPScanner == ScanUpnp StopScan");
            // The scan is cancelled before the handle is destroyed, and the wrapper is dropped so
            // the next pass creates a fresh one.
            _upnpScanWrapper.StopScan();

            LogHelper.UILogger.Debug("UPnPScanner == ScanUpnp Dispose");
            _upnpScanWrapper.Dispose();
            LogHelper.UILogger.Debug("UPnPScanner == ScanUpnp Leave 2");

            _upnpScanWrapper = null;

            ScanFinished();
        }

        private void ScanFinished()
        {
            // Without a WPF application there is no dispatcher, so the running flag is not cleared
            // and UPnPScanFinish is not raised.
            if (Application.Current == null)
            {
                return;
            }
            // Called from the scan thread or from a caller's thread; off the UI thread, OnFinished
            // is queued with BeginInvoke and runs later.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    OnFinished();
                }));
            }
            else
            {
                OnFinished();
            }
        }

        private void OnFinished()
        {
            lock (this)
            {
                // Exceptions from handlers are logged and swallowed here, so they do not escape
                // onto the dispatcher.
                try
                {
                    IsUPnPScanRunning = false;
                    if (UPnPScanFinish != null)
                    {
                        UPnPScanFinish();
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.UILogger.Error("ScanFinished", ex);
                }
            }
        }

        /// <summary>
        /// 获取UPnP设备列表
        /// </summary>
        public ObservableCollection<UPnPDeviceInfo> CollectionUPnPDevices { get => collectionUPnPDevices; set => collectionUPnPDevices=value; }

        /// <summary>
        /// 是否在搜索中
        /// </summary>
        public bool IsUPnPScanRunning { get => _isUPnPScanRunning; set => _isUPnPScanRunning=value; }

        public void StartUPnPScanning()
        {
            LogHelper.UILogger.Debug("UPnPScanner == StartUPnPScanning");
            lock ((this))
            {
                // The collection is cleared and the flag set before the event is signalled, so the
                // woken thread sees the request as running.
                collectionUPnPDevices.Clear();
                IsUPnPScanRunning = true;
                _scanEvent.Set();
            }
        }

        public void StopUPnPScanning()
        {
            LogHelper.UILogger.Debug("UPnPScanner == StopUPnPScanning");
            lock (this)
            {
                IsUPnPScanRunning = false;
                // Forces the tick loop to exit. UPnPScanFinish is raised here and, if a pass is in
                // progress, again when that pass reaches its own ScanFinished.
                _upnpScanTime = UPNP_SCAN_TIME;
            }
            ScanFinished();
        }

        /// <summary>
        /// 扫描UPnP设备的回调
        /// </summary>
        public int UPnPScanCallback(IntPtr pUserData, UPnPScanEvent eEvent, IntPtr lpParam1, ref NUPnPDeviceInfo lpParam2)
        {
            // Only found-item events do any work, and the native side gets 0 back for every event.
            switch (eEvent)
            {
                case (UPnPScanEvent.UPnPScanEvent_FoundItem):
                    OnUPnPDeviceFound(lpParam2);
                    break;

                case (UPnPScanEvent.UPnPScanEvent_Start):
                    break;

                case (UPnPScanEvent.UPnPScanEvent_End):
                    break;

                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// 扫描到UPnP设备的回调函数
        /// </summary>
        public void OnUPnPDeviceFound(NUPnPDeviceInfo foundItem)
        {
            LogHelper.UILogger.DebugFormat("OnUPnPDeviceFound IsUPnPScanRunning={0}", IsUPnPScanRunning);

            // Results that arrive after a stop are dropped.
            if (!IsUPnPScanRunning)
            {
                return;
            }

            string strFriendlyName = foundItem.szFriendlyName;
            string strIP = foundItem.szIP;
            // One native record can carry several share names joined by '?', and each becomes its
            // own entry. For IP "host" and share text "a?b", the paths \\host\a and \\host\b are
            // checked, and each path not yet listed is added.
            string[] shareArary = foundItem.szShareName.Split('?');

            int addedCount = 0;
            for (int i = 0; i < shareArary.Length; i++)
            {
                string strPath = @"\\" + strIP + @"\" + shareArary[i];
                bool found = false;
                for (int j = 0; j < collectionUPnPDevices.Count; j++)
                {
                    if (collectionUPnPDevices[j].Path == strPath)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    collectionUPnPDevices.Add(new UPnPDeviceInfo(strIP, strFriendlyName, shareArary[i]));
                    addedCount++;
                }
            }
            // Raised once per record with the number of new entries, and not at all when every
            // share was already listed.
            if (UPnPDeviceFound != null && addedCount > 0)
            {
                UPnPDeviceFound(addedCount);
            }
        }
    }
}
