/*
 * Finds devices through UPnP and USB back ends and passes their added, removed and
 * search-completed events to one OnDeviceChangeListener. Start builds the back ends chosen by a
 * bit mask (1 for UPnP, 2 for USB, 0 for all) and starts a timer. searchDevices starts a search on
 * each active back end, and all of them share one CompletionListener so completion is reported
 * once. Back-end callbacks never call the listener themselves: the FireOn* methods queue requests
 * under mMutex, and the timer's Worker takes one request per tick and delivers it outside the
 * lock. Stop clears the running flag and the queue, and after that new FireOn* calls are dropped.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Timers;
using UPNPLib;

namespace DesktopClientLib.DeviceFinder
{
    public class DeviceFinder
    {
        /// <summary>
        /// Managed declaration of the UPnP finder callback interface; the Callback class below
        /// implements it and is handed to CreateAsyncFind.
        /// </summary>
        [ComImport]
        [ComVisible(true)]
        [Guid("415A984A-88B3-49F3-92AF-0508BEDF0D6C")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IUPnPDeviceFinderCallback
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            void DeviceAdded([In] int lFindData, [In] IUPnPDevice pDevice);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            void DeviceRemoved([In] int lFindData, [In][MarshalAs(UnmanagedType.BStr)] string bstrUDN);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            void SearchComplete([In] int lFindData);
        }

        private enum ListeningReqType
        {
            eDeviceAdded,
            eSearchCompleted,
            eDeviceRemoved
        }
        /// <summary>
        /// One queued notification: device is set only for eDeviceAdded, deviceid only for
        /// eDeviceRemoved, and neither for eSearchCompleted.
        /// </summary>
        private class ListenerRequest
        {
            public ListenerRequest(ListeningReqType t) { type = t; }
            public ListeningReqType type;
            public IDevice device;
            public string deviceid;
            
        }

        public const string USB_PREFIX = "usb://";
        private DesktopClientLib.bluetooth.BtDeviceFinder mBTDeviceFinder;
        private IUPnPDeviceFinder mUpnpDeviceFinder;
        /// <summary>
        /// Handle from the latest CreateAsyncFind; each search overwrites it, so abort cancels only
        /// the most recent UPnP find.
        /// </summary>
        private int findData;
        private static Guid sBtServiceGuid = new Guid(" D00C29FE-C334-4e9a-98BF-75EC82F840A8");
        private OnDeviceChangeListener mDeviceChangeListener;
        private UsbDevicesManager mUsbDevices;
        private object mMutex = new object();
        
        /// <summary>
        /// FIFO of pending notifications, filled by the FireOn* methods and emptied one entry per
        /// timer tick by Worker; read and written only under mMutex.
        /// </summary>
        private List<ListenerRequest> mListenerRequests = new List<ListenerRequest>();
        /// <summary>
        /// Set by Start and cleared by Stop; while it is false, new requests are dropped and Worker
        /// delivers nothing.
        /// </summary>
        private bool mRunning;

        private System.Timers.Timer mListeningTimer;

        /// <summary>
        /// Takes UPnP finder events on whatever thread the COM component uses and hands them to the
        /// owning finder's queue, or to the shared CompletionListener.
        /// </summary>
        [ComVisible(true)]
        [ClassInterface(ClassInterfaceType.None)]
        internal class Callback : IUPnPDeviceFinderCallback
        {
            protected DeviceFinder deviceFinder;
            protected CompletionListener completionListener;

            public Callback(DeviceFinder finder, CompletionListener completionListener)
            {
                this.deviceFinder = finder;
                this.completionListener = completionListener;
            }

            public void DeviceAdded(int findData, IUPnPDevice upnpDevice)
            {
                // A device without a UPC cannot pass the prefix test below, so it is ignored
                // before anything is logged.
                if( upnpDevice == null || upnpDevice.UPC == null ) return;

                Console.WriteLine("UPnP Device added: {0} modeDescription{1}", upnpDevice.FriendlyName, upnpDevice.Description);
                // Only devices whose UPC has this prefix and whose description lacks this marker
                // become Wi-Fi Device entries; every other device is logged and dropped.
                if (upnpDevice.UPC.StartsWith("ellemex-com:device:AndroidPhone:") && !upnpDevice.Description.Contains("EllemexWiFi2.0"))
                {
                    Device d = new Device();
                    d.Uri = upnpDevice.PresentationURL;
                    d.Type = DeviceType.wifi_device;
                    d.Uuid = upnpDevice.UniqueDeviceName;
                    d.FriendlyName = upnpDevice.FriendlyName;
                    d.Manufacturer = upnpDevice.ManufacturerName;
                    d.ModelName = upnpDevice.ModelName;
                    d.ModelDescription = upnpDevice.Description;
                    d.ModelNumber = upnpDevice.ModelNumber;
                    d.SerialNumber = upnpDevice.SerialNumber;
                    // Asks for a 256x256, 32-bit PNG icon first and falls back to a JPEG of the
                    // same size when the result is null or empty.
                    d.IconUrl = upnpDevice.IconURL("image/png", 256, 256, 32);
                    if (d.IconUrl == null || d.IconUrl.Length == 0)
                    {
                        d.IconUrl = upnpDevice.IconURL("image/jpeg", 256, 256, 32);
                    }
                    deviceFinder.FireOnDeviceAdded(d);
                }
            }

            public void DeviceRemoved(int findData, String udn)
            {
                Console.WriteLine("UPnP Device removed: {0}", udn);
                // Removals are passed on for every UDN, without the filter used in DeviceAdded, so
                // the listener can get removals for devices it never saw added.
                deviceFinder.FireOnDeviceRemoved(udn);
            }

            public void SearchComplete(int findData)
            {
                Console.WriteLine("UPnP Search Completed");
                // Goes through the shared CompletionListener instead of the finder, so the
                // search-completed event also waits for the USB search.
                completionListener.OnSearchCompleted();
            }
        }

        public DeviceFinder()
        {
            
        }

        /// <summary>
        /// Does nothing if already running. Mask examples: 0 or 3 enables UPnP and USB, 1 enables
        /// only UPnP, and 2 enables only USB. All setup runs under mMutex.
        /// </summary>
        public void Start(int iDefaultPort, UInt64 lDeviceTypes, string adbPath, OnDeviceChangeListener listener)
        {
            Trace.TraceInformation("Starting DeviceFinder, default port: " + iDefaultPort);

            lock (mMutex)
            {
                if (mRunning) return;
                mRunning = true;

                

                if (lDeviceTypes == 0 || (lDeviceTypes & 1UL) != 0)
                {
                    Trace.TraceInformation("Starting UPnP Service ...");
                    try
                    {
                        // Creates the UPnP finder COM object from its class ID. On failure the
                        // error is traced and the finder stays null, so later searches skip UPnP
                        // instead of throwing.
                        Type findType = Type.GetTypeFromCLSID(new Guid("E2085F28-FEB7-404A-B8E7-E659BDEAAA02"));
                        mUpnpDeviceFinder = (UPnPDeviceFinder)Activator.CreateInstance(findType);
                    }
                    catch (System.Exception ex)
                    {
                        Trace.TraceError("Failed to start UPnP service with the exception: (forget to enble the SSDP search service?)");
                        if (ex.Message != null)
                        {
                            Trace.TraceError(ex.Message);
                        }
                        if (ex.StackTrace != null)
                        {
                            Trace.TraceError(ex.StackTrace);
                        }
                        mUpnpDeviceFinder = null;
                    }


                }
                else Trace.TraceInformation("Users disabled UPnP");
                            
                if (lDeviceTypes == 0 || (lDeviceTypes & 2UL) != 0)
                {
                    mUsbDevices = new UsbDevicesManager();
                }
                
                // Set before the timer starts so Worker has a listener to deliver to from its
                // first tick.
                mDeviceChangeListener = listener;

                if (mUsbDevices != null)
                    mUsbDevices.Start(adbPath, iDefaultPort, mDeviceChangeListener);

                // Ticks run on thread-pool threads about every 2 s, and each tick delivers at most
                // one queued notification, so a burst of 5 events needs about 5 ticks to reach the
                // listener.
                mListeningTimer = new System.Timers.Timer(1998); //for every 2s
                mListeningTimer.Elapsed += new ElapsedEventHandler(Worker);
                mListeningTimer.Start();
            }
        }

        public void Stop()
        {
            Trace.TraceInformation("Stopping DeviceFinder");
            // The USB manager and timer are taken out under the lock and stopped after it is
            // released, so their shutdown never runs while mMutex is held; notifications still
            // queued are dropped.
            UsbDevicesManager usbDevices = null;
            System.Timers.Timer listeningTimer = null;
            lock (mMutex)
            {          	
                if (!mRunning) return;
                mRunning = false;
                usbDevices = mUsbDevices;
                mUsbDevices = null;
                listeningTimer = mListeningTimer;
                mListenerRequests.Clear();
            }

            if(usbDevices!=null)
                usbDevices.Stop();
            if(listeningTimer!=null)
                listeningTimer.Stop();
        }

		/// <summary>
		/// Returns false when USB discovery is not active (never started, left out by the mask, or
		/// stopped); otherwise returns the USB manager's result.
		/// </summary>
		public bool SetADBPath(string sAbsoluteADBPath)
		{
			UsbDevicesManager usbDevices = null;
			lock (mMutex)
			{
				usbDevices = mUsbDevices;
			}
			if (usbDevices == null)
			{
				Trace.TraceError("DeviceFinder.mUsbDevices is null");
				return false;
			}
			return usbDevices.SetADBPath(sAbsoluteADBPath);
		}

        /// <summary>
        /// Uses the same mask rules as Start, but a back end takes part only if Start created it.
        /// Example: mask 0 with both back ends present gives a count of 2, so completion is queued
        /// after both report.
        /// </summary>
        public void searchDevices(UInt64 lDeviceTypes)
        {
            Trace.TraceInformation("Searching devices");
            lock (mMutex)
            {
                if (!mRunning) return;
                
                // The participant count is fixed before any search starts, so no back end can
                // finish early and drive the counter to zero while others are still being
                // launched.
                int iStackCount = 0;
                if (lDeviceTypes == 0 || (lDeviceTypes & 1UL) != 0)
                {
                    if (mUpnpDeviceFinder != null) ++iStackCount;
                }
                if (lDeviceTypes == 0 || (lDeviceTypes & 2UL) != 0)
                {
                    if (mUsbDevices != null) ++iStackCount;
                }
            
                CompletionListener complteteListener = new CompletionListener(this, iStackCount);

                if (lDeviceTypes == 0 || (lDeviceTypes & 1UL) != 0)
                {
                    if (mUpnpDeviceFinder != null)
                    {
                        string upnp_device_type_to_find = "upnp:rootdevice";
                        Callback callback = new Callback(this, complteteListener);
                        // Registers the callback for root devices and then starts delivery;
                        // findData is replaced on every search.
                        findData = mUpnpDeviceFinder.CreateAsyncFind(upnp_device_type_to_find, 0, callback);
                        mUpnpDeviceFinder.StartAsyncFind(findData);
                    }


                }
                if (lDeviceTypes == 0 || (lDeviceTypes & 2UL) != 0)
                {
                    if(mUsbDevices!=null) mUsbDevices.Search(complteteListener);
                }
            }
        }

        /// <summary>
        /// Takes the back ends under the lock and cancels them outside it; mRunning is unchanged,
        /// so searchDevices can be called again afterwards.
        /// </summary>
        public void abort()
        {
            IUPnPDeviceFinder upnpFinder = null;
            UsbDevicesManager usbDevicesManager = null;
            DesktopClientLib.bluetooth.BtDeviceFinder btDeviceFinder = null;
            lock (mMutex)
            {
                upnpFinder = mUpnpDeviceFinder;
                usbDevicesManager = mUsbDevices;
                btDeviceFinder = mBTDeviceFinder;
            }

            try
            {
                // Any exception from the UPnP cancel is swallowed so the Bluetooth and USB back
                // ends are still aborted.
                if (upnpFinder != null) upnpFinder.CancelAsyncFind(findData);
            }
            catch (Exception) { }

            if (btDeviceFinder != null)
            {
                btDeviceFinder.CancelAsyncFind();
            }

            if (usbDevicesManager != null)
            {
                usbDevicesManager.Abort();
            }
        }

        /// <summary>
        /// The FireOn* methods only queue a request, which the timer delivers later; they are
        /// called from back-end threads and do nothing once the finder is stopped.
        /// </summary>
        public void FireOnDeviceAdded(IDevice device)
        {
            lock (mMutex)
            {
                if (!mRunning) return;
                ListenerRequest lr = new ListenerRequest(ListeningReqType.eDeviceAdded);
                lr.device = device;
                mListenerRequests.Add(lr);
            }
        }

        /// <summary>
        /// Reached through CompletionListener once per search, after every back end that took part
        /// has reported.
        /// </summary>
        public void FireOnSearchCompleted()
        {
            lock (mMutex)
            {
                if (!mRunning) return;
                ListenerRequest lr = new ListenerRequest(ListeningReqType.eSearchCompleted);
                mListenerRequests.Add(lr);
            }
        }

        public void FireOnDeviceRemoved(string id)
        {
            lock (mMutex)
            {
                if (!mRunning) return;
                ListenerRequest lr = new ListenerRequest(ListeningReqType.eDeviceRemoved);
                lr.deviceid = id;
                mListenerRequests.Add(lr);
            }
        }

        /// <summary>
        /// Reads the listener and removes the oldest request under the lock, then calls the
        /// listener outside it, so a listener that calls back into the finder does not block on
        /// mMutex. System.Timers.Timer ticks can overlap when a listener call runs longer than the
        /// interval.
        /// </summary>
        private void Worker(object source, ElapsedEventArgs e)
        {
            ListenerRequest request = null;
            OnDeviceChangeListener listener = null;
            lock (mMutex)
            {
                listener = mDeviceChangeListener;

                if (mListenerRequests.Count == 0) return; //if there is no requests, we don't even check the "mRunning"
                if (!mRunning) return;
                
                request = mListenerRequests[0];
                mListenerRequests.RemoveAt(0);
                
            }

            if (request != null)
            {
                switch (request.type)
                {
                    case ListeningReqType.eDeviceAdded:
                        listener.OnDeviceAdded(request.device);
                        break;
                    case ListeningReqType.eSearchCompleted:
                        listener.OnSearchCompleted();
                        break;
                    case ListeningReqType.eDeviceRemoved:
                        listener.OnDeviceRemoved(request.deviceid);
                        break;
                }
            }
        }

        public string ConnectToDevice(IDevice device)
        {
            lock (mMutex)
            {
                if (!mRunning) return null;
                if (device == null || device.Uri == null)
                {
                    Trace.TraceWarning("ConnectToDevice failed due to the wrong parameter (device)");
                    return null;
                }

                if (device.Uri.StartsWith(USB_PREFIX)) //For the USB device
                {
                    if (mUsbDevices != null)
                    {
                        return mUsbDevices.ConnectToDevice(device.Uri);
                    }
                    else
                    {
                        Trace.TraceWarning("ConnectToDevice {0} failed, because The usb devices finder is not started!", device.Uri);
                        return null;
                    }
                }
                else return device.Uri;
            }
        }

        public void DisconnectFromDevice(IDevice device)
        {
        }
    }
}
