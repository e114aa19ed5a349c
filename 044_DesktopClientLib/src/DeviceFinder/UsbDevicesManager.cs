/*
 * Tracks Android devices attached over USB through ADB: it forwards each device's REST port to a
 * local TCP port and polls the device over HTTP to decide whether it is active. Search requests
 * are queued by Search or by media change events, and a timer running Worker about every two
 * seconds handles the oldest one by listing ADB devices. Each Worker pass then probes every active
 * and inactive device with keep-alive calls, moves devices between two dictionaries, and reports
 * additions, removals and SD card changes to the listener. mMutex guards the request queue, the
 * URL index and the run flags; Start must come before any work, and Stop shuts down the ADB tool,
 * monitor and timer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using DesktopClientLib.ADB;
using DesktopClientLib.Services;

using System.Threading;
using System.Timers;

using DesktopClientLib.DeviceFinder;
using DesktopClientLib.ServiceHttpClient;

namespace DesktopClientLib.DeviceFinder
{
    class UsbDevicesManager
    {
        /// <summary>
        /// Set by Start and cleared by Stop under mMutex; Worker and SearchForUsbDevices check it
        /// between steps so that a stop ends their loops early.
        /// </summary>
        bool mIsRunning;
        OnDeviceChangeListener mDeviceChangeListener;
        private ADB.ADBTool mAdbTool;

        /// <summary>
        /// A queued search: the listener to notify when it finishes (null when a media event queued
        /// it), and the add flag passed on to the ADB device listing.
        /// </summary>
        class SearchRequest {
            public CompletionListener listener;
            public bool bAdding;

            public SearchRequest(CompletionListener listener, bool bAdding)
            {
                this.listener = listener;
                this.bAdding = bAdding;
            }

            /// <summary>
            /// Matches when the listener is the same reference and the flags agree; the flag test
            /// amounts to bAdding == this.bAdding. IsRequestPending uses it to drop duplicate
            /// requests.
            /// </summary>
            public bool Equals(CompletionListener completionListener, bool bAdding)
            {
                if (completionListener == listener && ((bAdding && this.bAdding) || (!bAdding && !this.bAdding)))
                {
                    return true;
                }
                return false;
            }
        };

        /// <summary>
        /// Per-device record. serviceClient stays null until the device has answered
        /// getRootDeviceInfo and getPlatformInfo, uuid is the id the device reported, and
        /// localForwardingPort is the host port that ADB forwards to it.
        /// </summary>
        class UsbDevice
        {
            public Device device;
            public ServiceHttpClient.ServiceClient serviceClient;
            public String uuid;
            public int localForwardingPort;
            public bool bSdCardMountedOnPC;
        }

        /// <summary>
        /// FIFO queue. Worker handles only the head and removes it after the search, so a request
        /// stays queued while its search runs.
        /// </summary>
        List<SearchRequest> mPendingSearchRequets;
        object mMutex;

        /// <summary>
        /// Source of media add/remove events, which queue searches through MonitorEventHandler.
        /// </summary>
        MediaEvent mMonitorEvent;
        System.Timers.Timer mWorkerTimer;
        int mLastHeatBeatingTime;
        /// <summary>
        /// Stops timer ticks from overlapping. System.Timers.Timer can raise Elapsed on a new pool
        /// thread before the previous handler finishes, and such a tick returns at once.
        /// </summary>
        bool bWorking;

        int mDefaultRestPort;

        Dictionary<String, String> mDevicesIndexer;

        /// <summary>
        /// Active devices answered a keep-alive or the full info queries. Inactive ones were listed
        /// by ADB but are not answering yet, or no longer. Both are keyed by ADB serial number and
        /// are changed only from Worker and the search it runs.
        /// </summary>
        Dictionary<String, UsbDevice> globalActiveDevices;
        Dictionary<String, UsbDevice> globalInactiveDevices;
        

        public UsbDevicesManager()
        {
            try
            {
                // If creating the tool fails, the error is only traced and mAdbTool stays null,
                // which SetADBPath reports as false.
                mAdbTool = new ADB.ADBTool();
            }
            catch (Exception e)
            {
                Trace.TraceInformation(String.Format("Exception when creating ADBTool: {0}\n{1}", e.Message, e.StackTrace));
            }

            mPendingSearchRequets = new List<SearchRequest>();
            mMutex = new object();
            bWorking = false;
            mDevicesIndexer = new Dictionary<string, string>();

            mDefaultRestPort = 8080;
            globalActiveDevices = new Dictionary<string, UsbDevice>();
            globalInactiveDevices = new Dictionary<string, UsbDevice>();
        }

        /// <summary>
        /// A second call while running returns without doing anything. The whole body holds mMutex,
        /// so the first timer tick blocks in Worker until the ADB start below completes.
        /// </summary>
        public void Start(string sAdbPath, int iDefaultWebPort, OnDeviceChangeListener listener)
        {
            lock (mMutex)
            {
                if (mIsRunning == false)
                {
                    mIsRunning = true;
                }
                else
                {
                    return;
                }

                mMonitorEvent = new MediaEvent();
                mMonitorEvent.MediaWatcher += MonitorEventHandler;

                mDefaultRestPort = iDefaultWebPort;

                // 2002 ms between Worker runs; the timer starts before ADB is up, but Worker
                // cannot enter its locked section until Start releases mMutex.
                mWorkerTimer = new System.Timers.Timer(2002);
                mWorkerTimer.Elapsed += Worker;
                mWorkerTimer.Start();
                
                mMonitorEvent.Monitor();
                mDeviceChangeListener = listener;

                // Up to five attempts, each after a one-second sleep, each using a port from
                // ADBUtils.AllocateFreeport with bounds 9033 and 9333. A result of 0 counts as
                // failure and triggers the next attempt.
                int port = 0;
                for (var timeout = 5; port == 0 && timeout > 0; timeout--)
                {                
                    Thread.Sleep(1000);
                    port = mAdbTool.Start(sAdbPath, ADBUtils.AllocateFreeport(9033, 9333));
                }

                if (port == 0)
                    throw new ApplicationException("cannot start the adb tool");
            }
        }

        /// <summary>
        /// Takes the resources out while holding the lock and shuts them down after releasing it,
        /// so a Worker tick waiting on mMutex is not held up by ADB or monitor shutdown. The
        /// listener is cleared first, so callbacks checked after this point are skipped.
        /// </summary>
        public void Stop()
        {
            MediaEvent monitorEvent = null;
            System.Timers.Timer workerTimer = null;
            ADB.ADBTool adbTool = null;
            lock (mMutex)
            {
                if (mIsRunning == true)
                {
                    mIsRunning = false;
                }
                else
                {
                    return;
                }
                monitorEvent = mMonitorEvent;
                mMonitorEvent = null;
                workerTimer = mWorkerTimer;
                mWorkerTimer = null;
                mDeviceChangeListener = null;
                // mAdbTool itself is kept, so a later Start reuses the same ADBTool instance.
                adbTool = mAdbTool;
            }
            if (adbTool != null)
            {
                adbTool.Stop();
            }
            // Clearing the queue also suppresses the completion callback of any search still
            // running.
            Abort();
            if (monitorEvent != null)
            {
                monitorEvent.Exit();
            }
            if (workerTimer != null)
            {
                workerTimer.Stop();
            }
            
        }

        /// <summary>
        /// Drops every queued request. A search already in progress still finishes, but its
        /// listener is not called, because Worker only calls back when the request is still at the
        /// head.
        /// </summary>
        public void Abort()
        {
            lock (mMutex)
            {
                mPendingSearchRequets.Clear();
            }
        }

        /// <summary>
        /// When the tool accepts the path, clears the URL index so each device gets a fresh port
        /// forward on its next connect. Devices already tracked stay in both dictionaries.
        /// </summary>
        public bool SetADBPath(string sAbsoluteADBPath)
        {
            lock (mMutex) {
                if (mAdbTool == null)
                {
                    Trace.TraceWarning("ADB Tool is null => return false");
                    return false;
                }
                if (mAdbTool.SetADBPath(sAbsoluteADBPath))
                {
                    Trace.TraceInformation("UsbDeviceManager.SetADBPath: The adb path will be changed, we clear all the current devices");
                    mDevicesIndexer.Clear();
                    return true;
                }
            }
            return false;
        }
        
        [STAThread]
        protected void Worker(Object source, ElapsedEventArgs e)
        {
            System.Threading.ApartmentState state = System.Threading.Thread.CurrentThread.GetApartmentState();
            // Requests an STA apartment for the timer thread when its apartment has not been set
            // yet.
            if (System.Threading.Thread.CurrentThread.GetApartmentState() == System.Threading.ApartmentState.Unknown)
            {
                System.Threading.Thread.CurrentThread.SetApartmentState(System.Threading.ApartmentState.STA);
            }
            
            SearchRequest request = null;

            lock (mMutex)
            {
                // Returns if an earlier tick is still running or the manager is stopped. Otherwise
                // it peeks at the head request without removing it and marks the pass as working.
                if (bWorking || !mIsRunning)
                {
                    return;
                }
                if (mPendingSearchRequets.Count > 0)
                {
                    request = mPendingSearchRequets.ElementAt(0);
                }

                bWorking = true;

                int tickCount = Environment.TickCount;
                if (Math.Abs(tickCount - mLastHeatBeatingTime) > 60000)
                {
                    mLastHeatBeatingTime = tickCount;
                }
            }

            if (request != null)
            {
                // Runs outside the lock because listing ADB devices can be slow. The global
                // dictionaries are passed in and changed in place.
                SearchForUsbDevices(request.bAdding, globalActiveDevices, globalInactiveDevices);

                bool bNeedCallback = false;
                lock (mMutex)
                {
                    // Calls back only if the request is still at the head. New requests are
                    // appended to the end, so the head changes only when Abort or Stop cleared the
                    // queue in the meantime.
                    if (mPendingSearchRequets.Count > 0)
                    {
                        if (mPendingSearchRequets.ElementAt(0) == request)
                        {
                            bNeedCallback = true;
                            mPendingSearchRequets.RemoveAt(0);
                        }
                        else
                        {
                            bNeedCallback = false;
                        }
                    }
                    else
                    {
                        bNeedCallback = false;
                    }
                }
                // Requests queued by media events carry no listener.
                if (bNeedCallback && request.listener != null)
                {
                    request.listener.OnSearchCompleted();
                }
            }
            

            // Copies let the sweeps below move entries between the global dictionaries while
            // iterating.
            Dictionary<String, UsbDevice> activeDevicesCopy = new Dictionary<string, UsbDevice>(globalActiveDevices);
            Dictionary<String, UsbDevice> inactiveDevicesCopy = new Dictionary<string, UsbDevice>(globalInactiveDevices);
            
            foreach (var activeDevice in activeDevicesCopy)
            {
                UsbDevice usbDevice = activeDevice.Value;
                int port;
                // With the URL already indexed, this only reads the cached port back. If the entry
                // was dropped, it sets up a new ADB forward. Failures are only traced.
                lock (mMutex)
                {
                    try
                    {
                        ConnectToDeviceImpl(usbDevice.device.Uri, out port);
                    }
                    catch (Exception exp)
                    {
                        Trace.TraceError("ConnectToDeviceImpl failed: " + exp.Message);
                    }
                }

                // Skips the probe if the client saw activity recently: the difference is in
                // DateTime ticks of 100 ns, so 100000000/2 = 50,000,000 ticks = 5 s.
                if (usbDevice.serviceClient != null)
                {
                    DateTime now = DateTime.Now;
                    if (now.Ticks - ServiceClient.GetLastActiveTime(usbDevice.serviceClient.GetBaseUrl()) <= 100000000/2)
                    {
                        continue;
                    }
                }

                bool bSdcardStateChanged = false;

                String newUUID = null;
                // An active device whose client was cleared gets no probe, keeps newUUID null and
                // is demoted below.
                if (usbDevice.serviceClient != null)
                {
                    try
                    {
                        // keepAliveEx returns the uuid and the SD card state. If it throws or
                        // returns null, plain keepAlive is tried, which gives no SD state, so that
                        // path clears the change flag.
                        DeviceStatus deviceStatus = DiverseService.keepAliveEx(usbDevice.serviceClient, null);
                        if (deviceStatus != null)
                        {
                            newUUID = deviceStatus.uuid;
                            // True when the stored flag and the reported one differ; the stored
                            // flag is updated so each change is reported once.
                            if ((usbDevice.bSdCardMountedOnPC && !deviceStatus.sdCardMounted) ||
                                (!usbDevice.bSdCardMountedOnPC && deviceStatus.sdCardMounted))
                            {
                                usbDevice.bSdCardMountedOnPC = deviceStatus.sdCardMounted;
                                bSdcardStateChanged = true;
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        Trace.TraceError("DiverseService.keepAliveEx failed: " + exp.Message);
                        newUUID = null;
                    }

                    if (newUUID == null)
                    {
                        try
                        {
                            newUUID = DiverseService.keepAlive(usbDevice.serviceClient, null);
                            bSdcardStateChanged = false;
                        }
                        catch (Exception exp)
                        {
                            Trace.TraceError("DiverseService.keepAlive failed: " + exp.Message);
                            newUUID = null;
                        }
                    }
                }
                // Any non-null uuid keeps the device active; it is not compared with the stored
                // uuid. A device with no answer moves to inactive only if it is still active, and
                // a stop ends the sweep here.
                lock (mMutex)
                {
                    if (!mIsRunning)
                    {
                        break;
                    }
                    if (newUUID == null)
                    {
                        if (globalActiveDevices.ContainsKey(activeDevice.Key))
                        {
                            globalActiveDevices.Remove(activeDevice.Key);
                            globalInactiveDevices.Add(activeDevice.Key, activeDevice.Value);
                        }
                    }
                }
                // We check whether the device sd-card state changed since the time we queried the device info
                if (bSdcardStateChanged && mDeviceChangeListener != null) {
                        mDeviceChangeListener.OnDeviceSDCardChanged(activeDevice.Key, usbDevice.bSdCardMountedOnPC);
                }

                // Removal is reported by serial key, after the SD card callback if both apply.
                if (newUUID == null && mDeviceChangeListener != null)
                {
                    mDeviceChangeListener.OnDeviceRemoved(activeDevice.Key);
                }
            }

            // An inactive device with no client is new or was reset, so it gets a full connect.
            // One that has a client is only re-probed and reactivated if it answers with its known
            // uuid.
            foreach (var inactiveDevice in inactiveDevicesCopy)
            {
                bool bNeedNotification = false;
                bool needNotifyStateChanged=false;
                UsbDevice usbDevice = inactiveDevice.Value;
                if (usbDevice.serviceClient == null)
                {
                    RootDeviceInfo deviceInfo = null;
                    PSPlatformInfo platformInfo = null;
                    ServiceHttpClient.ServiceClient client = null;
 
                    int port = 0;
                    try
                    {
                        String baseURL;
                        // ConnectToDeviceImpl reads and writes mDevicesIndexer, so it runs under
                        // the lock.
                        lock (mMutex)
                        {
                            baseURL = ConnectToDeviceImpl(usbDevice.device.Uri, out port);
                        }
                        client = new ServiceHttpClient.ServiceClient(new Uri(baseURL));

                        Trace.TraceInformation("Get root device Info with {0}", baseURL);

                        deviceInfo = DiverseService.getRootDeviceInfo(client, null);
                        if (deviceInfo != null)
                        {
                            platformInfo = PlatformService.getPlatformInfo(client, null);
                        }
                        
                        // A stop during the HTTP calls ends the whole sweep; bWorking is still
                        // reset at the end of Worker.
                        if (!mIsRunning)
                        {
                            Trace.TraceInformation("exited");
                            break;
                        }
                    }
                    catch (Exception ee)
                    {
                        Trace.TraceError("call client");
                        Trace.TraceError(ee.ToString());
                        // Logs the whole inner exception chain, since the outer one may not name
                        // the real failure.
                        while (ee.InnerException != null)
                        {
                            ee = ee.InnerException;
                            Trace.TraceError(ee.ToString());
                        }
                    }

                    // If either query failed, the cached forward is dropped only when no active
                    // TCP connection uses the recorded local port, so that the next pass sets up a
                    // new forward.
                    if (deviceInfo == null || platformInfo == null)
                    {
                        if (!IsPortUsed(usbDevice.localForwardingPort))
                        {
                            lock (mMutex)
                            {
                                mDevicesIndexer.Remove(usbDevice.device.Uri);
                            }
                        }
                    }
                    else
                    {
                        // We query once the dynamic properties that will be used to send status sata changed event later when we keep track the USB device
                        try
                        {
                            // Reads the starting SD card state so later changes can be detected.
                            // Success also sends the listener that state. A failure is only
                            // traced, and the device is still promoted.
                            DeviceStatus deviceStatus = DiverseService.keepAliveEx(client, null);
                            if (deviceStatus != null)
                            {
                                usbDevice.bSdCardMountedOnPC = deviceStatus.sdCardMounted;
                                needNotifyStateChanged = true;
                            }
                        }
                        catch (Exception exp)
                        {
                            Trace.TraceError("DiverseService.keepAliveEx failed: " + exp.Message);
                        }                       


                        usbDevice.serviceClient = client;
                        usbDevice.localForwardingPort = port;
                        usbDevice.uuid = deviceInfo.uuid;
                        usbDevice.device.FriendlyName = deviceInfo.friendlyName;
                        usbDevice.device.Manufacturer = deviceInfo.manufacturer;
                        usbDevice.device.ModelName = deviceInfo.modelName;
                        usbDevice.device.ModelDescription = deviceInfo.modelDescription;
                        usbDevice.device.ModelNumber = deviceInfo.modelNumber;
                        usbDevice.device.SerialNumber = deviceInfo.serialNumber;
                        usbDevice.device.IconUrl = deviceInfo.iconUrl;
                        usbDevice.device.Producet = deviceInfo.product;
                        usbDevice.device.Brand = deviceInfo.brand;
                        usbDevice.device.OSVersion = platformInfo.androidosBuildVERSIONRELEASE;

                        lock (mMutex)
                        {
                            if (!mIsRunning)
                            {
                                break;
                            }

                            // The device is added under device.Uuid, which is the same serial as
                            // inactiveDevice.Key, and only if it is still inactive.
                            if (globalInactiveDevices.ContainsKey(inactiveDevice.Key))
                            {
                                globalActiveDevices.Add(usbDevice.device.Uuid, usbDevice);
                                globalInactiveDevices.Remove(inactiveDevice.Key);
                                bNeedNotification = true;
                            }

                            // Any other device that held a client on the same host port loses that
                            // client. The port now belongs to this device; an inactive one redoes
                            // the full connect, and an active one is demoted on the next sweep.
                            foreach (KeyValuePair<String, UsbDevice> entry in globalInactiveDevices)
                            {
                                if ((!entry.Key.Equals(usbDevice.device.Uuid)) && (entry.Value.serviceClient != null) && (entry.Value.localForwardingPort == port))
                                {
                                    entry.Value.serviceClient = null;
                                }
                            }
                            foreach (KeyValuePair<String, UsbDevice> entry in globalActiveDevices)
                            {
                                if ((!entry.Key.Equals(usbDevice.device.Uuid)) && (entry.Value.serviceClient != null) && (entry.Value.localForwardingPort == port))
                                {
                                    entry.Value.serviceClient = null;
                                }
                            }


                        }
                    }
                }
                else
                {
                    // If a serviceClient already exists for that inactive device, this means that this 
                    // inactive device already existed in the past. (Typically, the server lost his connection or failed)

                    // => We test if the managed device (serviceClient) is always connected.
                    // => If it is the case we pop up the device again by moving it back into the active device list

                    String newUUID = null;
                    // Same keepAliveEx-then-keepAlive fallback as the active sweep. Only
                    // keepAliveEx reports the SD state, so the keepAlive path cancels the SD
                    // notification.
                    try
                    {
                        DeviceStatus deviceStatus = DiverseService.keepAliveEx(usbDevice.serviceClient, null);
                        if (deviceStatus != null)
                        {
                            newUUID = deviceStatus.uuid;

                            usbDevice.bSdCardMountedOnPC = deviceStatus.sdCardMounted;
                            needNotifyStateChanged = true;
                        }
                    }
                    catch
                    {
                        newUUID = null;
                    }

                    if (newUUID == null)
                    {
                       
                        try
                        {
                            newUUID = DiverseService.keepAlive(usbDevice.serviceClient, null);
                            needNotifyStateChanged = false;
                        }
                        catch (Exception exp)
                        {
                            Trace.TraceError("DiverseService.keepAlive failed: " + exp.Message);
                            newUUID = null;
                        }
                    }

                    if (newUUID == null && !IsPortUsed(usbDevice.localForwardingPort))
                    {
                        // If the port used by the service client is not found, we remove the current usbDevice from the device index so that the 
                        // next time the worker works, the usbDevice will be re-added to the index again
                        usbDevice.serviceClient = null;
                        lock (mMutex)
                        {
                            mDevicesIndexer.Remove(usbDevice.device.Uri);
                        }
                    }
                    lock (mMutex)
                    {
                        if (!mIsRunning)
                        {
                            break;
                        }

                        // Matching the device UUID and the device URL
                        // If this is not, this will mean that we trying to reconnect to some aother device (usb cable might have been re-plugged onto another port)
                        if (newUUID != null && newUUID.Equals(usbDevice.uuid) && globalInactiveDevices.ContainsKey(inactiveDevice.Key))
                        {
                            // A reactivated device keeps its client, uuid and forwarding port.
                            globalInactiveDevices.Remove(inactiveDevice.Key);
                            globalActiveDevices.Add(inactiveDevice.Key, inactiveDevice.Value);
                            bNeedNotification = true;
                        }
                    }
                }

                // Sent whenever keepAliveEx answered, even if the device stays inactive. It comes
                // before OnDeviceAdded, so the listener has the SD state when the device appears.
                if (needNotifyStateChanged && mDeviceChangeListener != null) {
                    mDeviceChangeListener.OnDeviceSDCardChanged(inactiveDevice.Key, inactiveDevice.Value.bSdCardMountedOnPC);
                }

                if (bNeedNotification && mDeviceChangeListener != null) {
                    mDeviceChangeListener.OnDeviceAdded(inactiveDevice.Value.device);
                }
            }

            // Lets the next timer tick run a pass; the break statements above also end up here.
            lock (mMutex)
            {
                bWorking = false;
            }
        }

        /// <summary>
        /// Queues a search with the add flag false. It returns right away, and the listener is
        /// called from a later Worker pass.
        /// </summary>
        public void Search(CompletionListener completionListener)
        {
            StartSearchImpl(completionListener, false);
        }

        /// <summary>
        /// Callers must hold mMutex; this is a linear scan of the queue.
        /// </summary>
        bool IsRequestPending(CompletionListener completionListener, bool bAdding)
        {
            foreach (var iter in mPendingSearchRequets)
            {
                if (iter.Equals(completionListener, bAdding))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ignores a request that matches one already queued. Null listeners count as equal, so
        /// repeated media events with the same flag collapse into one request.
        /// </summary>
        void StartSearchImpl(CompletionListener completionListener, bool bAdding)
        {
            lock (mMutex)
            {
                if (IsRequestPending(completionListener, bAdding))
                {
                    return;
                }

                mPendingSearchRequets.Add(new SearchRequest(completionListener, bAdding));
            }
        }

        /// <summary>
        /// Reconciles the ADB list with both dictionaries. Unknown serials are added as inactive,
        /// known ones are left untouched, and tracked serials ADB no longer lists are dropped from
        /// both dictionaries and the URL index, then reported removed. An ADBException ends the
        /// search with nothing changed.
        /// </summary>
        private void SearchForUsbDevices(bool bAdding, Dictionary<String, UsbDevice> activeDevices, Dictionary<String, UsbDevice> inactiveDevices)
        {
            Trace.TraceInformation("SearchForUsbDevices");
            IEnumerable<ADBDevice> adbDevices = null;
            try
            {
                adbDevices = mAdbTool.GetADBDevices(bAdding);
            }
            catch (ADBException)
            {
                return;
            }

            // Starts as every tracked device; each serial ADB still lists is struck off, leaving
            // those that disappeared.
            Dictionary<String, UsbDevice> removingActiveDevices = new Dictionary<string,UsbDevice>(activeDevices);
            foreach (var inactiveDevice in inactiveDevices)
            {
                removingActiveDevices.Add(inactiveDevice.Key, inactiveDevice.Value);
            }

            foreach (var adbDevice in adbDevices)
            {
                if (!mIsRunning)
                {
                    break;
                }
                removingActiveDevices.Remove(adbDevice.GetSerialNumber());

               if (activeDevices.ContainsKey(adbDevice.GetSerialNumber()) || inactiveDevices.ContainsKey(adbDevice.GetSerialNumber()))
               {
                   continue;
               }

               UsbDevice usbDevice = new UsbDevice();
               usbDevice.device = new Device();
               usbDevice.device.Uri = "usb://" + adbDevice.GetSerialNumber() + ":" + mDefaultRestPort;
               // Stays null until the device answers getRootDeviceInfo in Worker.
               usbDevice.uuid = null;
               usbDevice.device.Uuid = adbDevice.GetSerialNumber();
               usbDevice.device.Type = DeviceType.usb_device;

               inactiveDevices.Add(usbDevice.device.Uuid, usbDevice);
            }
              // Removals are skipped after a stop, because the early break may have left devices
              // unchecked that are still present.
              if (mIsRunning)
              {
                  foreach (var removingActiveDevice in removingActiveDevices)
                  {                     
                      activeDevices.Remove(removingActiveDevice.Key);
                      inactiveDevices.Remove(removingActiveDevice.Key);
                      lock (mMutex)
                      {
                          mDevicesIndexer.Remove(removingActiveDevice.Value.device.Uri);
                      }
                  }
              }
              if (mIsRunning && mDeviceChangeListener != null)
              {
                  foreach (var removingActiveDevice in removingActiveDevices)
                  {
                      mDeviceChangeListener.OnDeviceRemoved(removingActiveDevice.Key);
                  }
              }
        }


        /// <summary>
        /// Looks for an active TCP connection whose local port matches. A port that only has a
        /// listener does not count, since GetActiveTcpConnections returns connections and not
        /// listening endpoints.
        /// </summary>
        static bool IsPortUsed(int port)
        {
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            TcpConnectionInformation[] tcpConnInfoArray = ipGlobalProperties.GetActiveTcpConnections();

            foreach (TcpConnectionInformation connInfo in tcpConnInfoArray)
            {
                if (connInfo.LocalEndPoint.Port == port)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Media change events queue a search with no listener, carrying the add flag of the event.
        /// </summary>
        public void MonitorEventHandler(bool bAdding)
        {
            StartSearchImpl(null, bAdding);
        }

        private string PrepareAdbForward(string endpointAddr, out int port)
        {
            int startInd = "usb://" .Length;
            int stopInd = endpointAddr.LastIndexOf(":");
            string sNum = endpointAddr.Substring(startInd, endpointAddr.LastIndexOf(":") - startInd);

            ADBDevice adbDevice = null;
            try
            {
                adbDevice = mAdbTool.GetDevice(sNum);
            }
            catch (InvalidSerialNumber e)
            {
                throw new ADBException(e.Message);
            }
            catch (ADBException exp)
            {
                throw exp;
            }
            int hostPort = -1;

            int serverPort = -1;
            try
            {
                serverPort = Convert.ToInt32(endpointAddr.Substring(stopInd + 1));
            }
            catch (FormatException e)
            {
                throw new ADBException(e.Message);
            }
            catch (OverflowException e)
            {
                throw new ADBException(e.Message);
            }

            try
            {
                hostPort = adbDevice.ForwardPort(serverPort, "tcp");
            }
            catch (CannotBindSocket e)
            {
                throw new ADBException(e.Message);
            }
            catch (UnknownDeviceError e)
            {
                throw new ADBException(e.Message);
            }

            if (hostPort <= 0)
            {
                String sMsg = String.Format("Failed to forward to the remote port {0} on {1}", serverPort, sNum);
                Trace.TraceError(sMsg);
                throw new ADBException(sMsg);
            }
            port = hostPort;
            String url = "http://localhost:" + hostPort + "/";
            
            return url;
        }

        public String ConnectToDevice(string deviceUrl)
        {
            lock (mMutex)
            {
                int port;
                return ConnectToDeviceImpl(deviceUrl, out port);
            }
        }

        // Here the deviceUrl must have a valid endpoint associated
        private String ConnectToDeviceImpl(string deviceUrl, out int rPort)
        {
            Trace.TraceInformation("Connecting to url: " + deviceUrl);
            int port = 0;

            if (deviceUrl.StartsWith("usb://"))
            {
                string baseUrl = null;
                if (!mDevicesIndexer.TryGetValue(deviceUrl, out baseUrl))
                {
                    baseUrl = PrepareAdbForward(deviceUrl, out port);                    
                    mDevicesIndexer.Add(deviceUrl, baseUrl);
                }
                else
                {
                    Uri uri = new Uri(baseUrl);
                    port = uri.Port;
                }
                rPort = port;
                return baseUrl;
            }
            else
            {
                rPort = port;
                return null;
            }
        }
    }
}
