/*
 * Keeps a live list of attached disk devices and writable CD-ROM drives for the rest of the
 * program, built from WMI queries and kept current by WMI event watchers. Initial starts the
 * watchers on a background task and waits up to about 15 seconds for them. StartDetectAsync or
 * RefreshDeviceList then build the list through GetDeviceList, which turns each Win32_DiskDrive
 * into a device, expands storage-space disks, nests memory cards and USB children under their
 * parents and appends Thunderbolt devices. Disk, partition and logical-disk events later add or
 * remove entries in the same _deviceList, while _memoryCards parks cards whose parent has not
 * appeared yet. Callers learn about changes through events such as OnUsbDeviceChanged,
 * OnMemoryCardChanged, LocalDiskChanged and OnCDRomDriveChanged.
 */
namespace DeviceManage
{
    using BackItUp.NLogger;
    using DeviceManage.Helper;
    using DeviceManage.Interface;
    using DeviceManage.Model;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Management;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Provide device management.
    /// </summary>
    internal class DeviceManager
    {
        #region DeviceList

        /// <summary>
        /// Backing store for DeviceList. It stays null until InitDeviceList first runs, which is
        /// why StartDetectAsync rebuilds when it is null even without forceRefresh. The WMI event
        /// handlers add and remove entries here directly rather than through a rescan.
        /// </summary>
        private ObservableCollection<IDeviceInfo> _deviceList = null;
        
        /// <summary>
        /// Assigned in Initial; every method that logs relies on Initial having run first.
        /// </summary>
        internal ILog _log = null;

        /// <summary>
        /// Exposes the same collection as _deviceList, so assigning it replaces the list that all
        /// watchers, merges and removals work on from then on.
        /// </summary>
        internal ObservableCollection<IDeviceInfo> DeviceList
        {
            get { return _deviceList; }
            set { _deviceList = value; }
        }

        #endregion

        #region DriveManagement

        /// <summary>
        /// One WMI scope on the local CIMV2 namespace, shared by the disk, logical-disk and CD-ROM
        /// watchers; the partition watchers build their own scope in GetEventWatcher.
        /// </summary>
        private ManagementScope scope = new ManagementScope(@"root\CIMV2");

        private ManagementEventWatcher _diskAddedWatcher = null;

        private ManagementEventWatcher _diskRemovedWatcher = null;

        /// <summary>
        /// WITHIN 2 makes WMI poll for deleted Win32_DiskDrive instances every 2 seconds, so a
        /// removal can reach DiskRemovedWatcher up to about 2 seconds after it happens.
        /// </summary>
        private const string RemovableDiskRemovedWatcherQuery = "SELECT * FROM __InstanceDeletionEvent WITHIN 2 WHERE TargetInstance ISA \"Win32_DiskDrive\"";

        /// <summary>
        /// Same 2 second polling, for newly created Win32_DiskDrive instances; consumed by
        /// DiskAddedWatcher, which hands each one to AddDas.
        /// </summary>
        private const string RemovableDiskAddedWatcherQuery = "SELECT * FROM __InstanceCreationEvent WITHIN 2 WHERE TargetInstance ISA \"Win32_DiskDrive\"";


        /// <summary>
        /// Selects every Win32_DiskDrive with no WHERE clause. GetAllExternalDas turns each row
        /// into a DasBasicPart, and later steps decide which rows become devices.
        /// </summary>
        private const string RemovableDiskQuery = "SELECT SerialNumber, DeviceID, Model, Description, Name, Caption, PNPDeviceID, InterfaceType, MediaType, Index, Size, Partitions, FirmwareRevision from Win32_DiskDrive";

        #endregion

        #region
        //drive letter changed monitor

        private ManagementEventWatcher _localdiskAddedWatcher = null;

        private ManagementEventWatcher _localdiskRemovedWatcher = null;

        /// <summary>
        /// The logical-disk queries watch drive letters appearing and disappearing rather than
        /// physical disks; both feed LocalDiskChanged through LocalDiskChangedWatcher.
        /// </summary>
        private const string LocalDiskRemovedWatcherQuery = "SELECT * FROM __InstanceDeletionEvent WITHIN 2 WHERE TargetInstance ISA \"Win32_LogicalDisk\"";

        private const string LocalDiskAddedWatcherQuery = "SELECT * FROM __InstanceCreationEvent WITHIN 2 WHERE TargetInstance ISA \"Win32_LogicalDisk\"";

        //end drive letter changed monitor
        #endregion

        private readonly object _locker = new object();

        /// <summary>
        /// Held only while StartDetectAsync or RefreshDeviceList waits on and resets
        /// _driveInitEvent, so two callers cannot both pass the gate at the same moment.
        /// </summary>
        private object _drivesInitLocker = new object();

        /// <summary>
        /// Starts signaled so the first detection does not wait. Each detection run resets it and
        /// sets it again when its background task ends; a following run waits up to 3 seconds for
        /// that and then proceeds anyway.
        /// </summary>
        private ManualResetEvent _driveInitEvent = new ManualResetEvent(true);

        private IList<IDeviceNotifier> _deviceNotifierList = new List<IDeviceNotifier>();

        /// <summary>
        /// Gets the CD-ROM drives.
        /// </summary>
        /// <value>
        /// The CDROM drive list.
        /// </value>
        internal ObservableCollection<ICDRomDrive> CDRomDriveList { get; private set; } = new ObservableCollection<ICDRomDrive>();

        /// <summary>
        /// Guards CDRomDriveList for single adds and removes and for the full rebuild in
        /// RefreshCDRomDirves.
        /// </summary>
        private object lockerCDRom = new object();


        /// <summary>
        /// Memory cards and removable media whose parent device has not been found yet.
        /// AddCommonDevice and AddTbtDevice move a card out of here once its parent shows up, and
        /// entries are kept unique by PNPDeviceID.
        /// </summary>
        private List<IDeviceInfo> _memoryCards = new List<IDeviceInfo>();

        internal event EventHandler DetectDeviceCompleted;

        internal event EventHandler<LogicalDiskEventArrivedEventArgs> LocalDiskChanged;

        internal event EventHandler OnMemoryCardChanged;

        /// <summary>
        /// Called with PID then VID for the one device SetDeviceHidSerialNumber selects; a
        /// non-empty return becomes that device's HidSerialNumber. With several subscribers the
        /// last subscriber's return value is the one used.
        /// </summary>
        internal event Func<int, int, string> OnTbtDeviceDetected;

        private EnumerationOptions _defaultEnumerationOptions = new EnumerationOptions { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>
        /// Raised with true when AddToUSBDeviceList attaches a child to a main device and with
        /// false when RemoveDas or the partition-removed handler detaches one; the other arguments
        /// are the main device and the child.
        /// </summary>
        internal event Action<bool, IDeviceInfo, IDeviceInfo> OnUsbDeviceChanged = null;

        /// <summary>
        /// An event that client can use to be notified whenever)
        /// one of the CD-ROM drives is changed.
        /// </summary>
        internal event EventHandler<CDRomDriveEventArgs> OnCDRomDriveChanged;

        /// <summary>
        /// Watchers on Win32_DiskDriveToDiskPartition associations, created through
        /// GetEventWatcher; each stays null if its creation failed.
        /// </summary>
        private ManagementEventWatcher _physicalMeidaAddedWatcher;
        private ManagementEventWatcher _physicalMeidaRemovedWatcher;

        /// <summary>
        /// Held only while the partition-added handler schedules its rescan task; the task body
        /// runs after the lock is released.
        /// </summary>
        private object _physicalLocker = new object();

        internal DeviceManager()
        {

        }

        /// <summary>
        /// Builds the WMI watchers on a background task and polls once a second for its completion,
        /// giving up after 15 polls so the call blocks about 15 seconds at most. isSuccessInitWMI
        /// is true only if the setup calls all returned before the wait ended; on timeout it
        /// reports false even if the task later finishes. The return value is whatever
        /// DeviceInfoHelper.Init reports, independent of the WMI outcome.
        /// </summary>
        internal bool Initial(out bool isSuccessInitWMI, IDeviceFilter deviceFilter)
        {
            _log = LogHelper.DeviceLogger;
            _log.InfoFormat("Start!");

            // The storage-space detector is initialised and subscribed before any watcher exists,
            // so Detector_OnStorageSpaceDeviceRemovedEvent is attached before DiskRemovedWatcher
            // can pass a disk to the detector.
            MSStorageSpaceDetector.Instance.Init(this._log);
            MSStorageSpaceDetector.Instance.OnStorageSpaceDeviceRemovedEvent += Detector_OnStorageSpaceDeviceRemovedEvent;

            // These locals are written by the task and read by the polling loop below; isWaiting
            // turns false whether setup succeeded or threw.
            bool isSuccess = false;
            bool isWaiting = true;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // The watchers are created in this order. The four disk and partition setup
                    // methods catch and log their own errors, while LocalDiskChangedWatcher lets
                    // construction errors through, so a false isSuccess comes from that method
                    // reaching the catch below.
                    DiskRemovedWatcher();
                    DiskAddedWatcher();

                    PhysicalMediaAddedWatcher();
                    PhysicalMeidaRemovedWatcher();

                    LocalDiskChangedWatcher();
                    isSuccess = true;
                }
                catch (Exception ex)
                {
                    this._log.ErrorFormat($"Exception on init WMI, Exception is {ex}");
                }
                
                isWaiting = false;
            });

            // Example: if setup takes 3.5 seconds the loop sleeps four times and logs counts 1 to
            // 4; if it never finishes the loop exits after 15 sleeps with isSuccess still false.
            int index = 0;
            while(isWaiting)
            {
                if (index >= 15)
                {
                    break;
                }

                index++;
                this._log.InfoFormat($"Check init WMI times: {index}");
                Thread.Sleep(TimeSpan.FromSeconds(1));
            }

            _log.InfoFormat($"Initial->Finished! isSuccess = {isSuccess}");
            isSuccessInitWMI = isSuccess;
            // Device filtering is set up by DeviceInfoHelper.Init after the WMI wait, whatever its
            // outcome, and its result becomes this method's result.
            return DeviceInfoHelper.Init(_log, deviceFilter);
        }

        /// <summary>
        /// Adds a new device notifier.
        /// </summary>
        /// <param name="deviceNotifier">The new device notifier.</param>
        internal void RegisterDeviceNotifier(IDeviceNotifier deviceNotifier)
        {
            // Null notifiers are ignored. Registering the same notifier twice subscribes both
            // handlers twice and stores the notifier twice, so each volume event is handled twice.
            if (deviceNotifier == null)
            {
                return;
            }

            deviceNotifier.OnVolumeArrived += new EventHandler<NotifiedVolumeInfo>(DeviceNotifier_OnVolumeArrived);
            deviceNotifier.OnVolumeRemoved += new EventHandler<NotifiedVolumeInfo>(DeviceNotifier_OnVolumeRemoved);
            _deviceNotifierList.Add(deviceNotifier); // save a reference so it doesn't get garbage collected
        }

        internal void UnRegisterDeviceNotifier(IDeviceNotifier deviceNotifier)
        {
            if (deviceNotifier == null)
            {
                return;
            }
            // A freshly built delegate still unsubscribes the earlier one because delegates
            // compare equal by target and method; Remove drops one stored reference.
            deviceNotifier.OnVolumeArrived -= new EventHandler<NotifiedVolumeInfo>(DeviceNotifier_OnVolumeArrived);
            deviceNotifier.OnVolumeRemoved -= new EventHandler<NotifiedVolumeInfo>(DeviceNotifier_OnVolumeRemoved);
            _deviceNotifierList.Remove(deviceNotifier);
        }

        /// <summary>
        /// Rebuilds DeviceList in the background when forced or when it has never been built, then
        /// raises DetectDeviceCompleted in either case. The method returns as soon as the task is
        /// queued, so completion is reported only through that event.
        /// </summary>
        internal void StartDetectAsync(bool forceRefresh)
        {
            lock (_drivesInitLocker)
            {
                // Waits up to 3 seconds for the previous StartDetectAsync or RefreshDeviceList
                // task to set the event, then resets it for this run. After a timeout the new task
                // can overlap the old one.
                _driveInitEvent.WaitOne(3000, false);
                _driveInitEvent.Reset();

                Task.Factory.StartNew(() =>
                {
                    if (forceRefresh || _deviceList == null)
                    {
                        InitDeviceList();
                    }

                    // DetectDeviceCompleted fires even when no rebuild happened, so listeners get
                    // it once for every call.
                    if (DetectDeviceCompleted != null)
                    {
                        DetectDeviceCompleted(this, EventArgs.Empty);
                    }
                   // Reached only after the rebuild and the event handlers return; if either
                   // throws, the task ends without setting the event and each later gated call
                   // waits its full 3 seconds.
                   _driveInitEvent.Set();
                });
            }

        }

        /// <summary>
        /// Scans devices again in the background and merges the result into the existing DeviceList
        /// instead of clearing it, so objects that are still attached keep their identity and
        /// state. Uses the same 3 second gate as StartDetectAsync.
        /// </summary>
        internal void RefreshDeviceList()
        {
            _log.InfoFormat("GetRefreshDasSummaryList");
            lock (_drivesInitLocker)
            {
                _driveInitEvent.WaitOne(3000, false);
                _driveInitEvent.Reset();
                _log.InfoFormat("GetRefreshDasSummaryList locker in");

                Task.Factory.StartNew(() =>
                {

                    List<IDeviceInfo> devicecSummarys = this.GetDeviceList();

                    _log.InfoFormat("GetRefreshDasSummaryList GetAllExternalDas finish");

                    // The merge finishes before the event is set, so the next gated run starts
                    // from the merged list.
                    updateRefreshDasListCompleted(devicecSummarys);
                    _driveInitEvent.Set();
                    _log.InfoFormat("Refresh finish");

                });
            }
        }

        /// <summary>
        /// Stops and disposes the six disk, logical-disk and partition watchers in a fixed order
        /// inside one try. A failure at any step, including a watcher left null because its setup
        /// failed, is logged and skips every watcher after it.
        /// </summary>
        internal void Dispose()
        {
            _log.InfoFormat("Dispose");

            try
            {
                _log.InfoFormat("_diskAddedWatcher");
                _diskAddedWatcher.Stop();
                _diskAddedWatcher.Dispose();

                _log.InfoFormat("_diskRemovedWatcher");
                _diskRemovedWatcher.Stop();
                _diskRemovedWatcher.Dispose();

                _log.InfoFormat("_localdiskAddedWatcher");
                _localdiskAddedWatcher.Stop();
                _localdiskAddedWatcher.Dispose();

                _log.InfoFormat("_localdiskRemovedWatcher");
                _localdiskRemovedWatcher.Stop();
                _localdiskRemovedWatcher.Dispose();

                _log.InfoFormat("_physicalMeidaAddedWatcher");
                _physicalMeidaAddedWatcher.Stop();
                _physicalMeidaAddedWatcher.Dispose();

                _log.InfoFormat("_physicalMeidaRemovedWatcher");
                _physicalMeidaRemovedWatcher.Stop();
                _physicalMeidaRemovedWatcher.Dispose();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            _log.InfoFormat("Dispose...");
        }

        /// <summary>
        /// Merges a fresh scan into DeviceList keyed by SerialNumber, compared ignoring case.
        /// Example: the list holds A and B and the scan returns b and C; A is removed, B stays as
        /// the same object and C is added. A kept device only takes the scan's MemoryCards when it
        /// already has IsExistSlots set; its other fields are not updated. Null input does nothing.
        /// </summary>
        private void updateRefreshDasListCompleted(List<IDeviceInfo> devices)
        {
            try
            {
                if (devices == null)
                {
                    return;
                }
                _log.InfoFormat("deviceManager_GetRefreshDasListCompleted in, {0}", devices.Count);

                List<IDeviceInfo> newData = devices.ToList();
                List<IDeviceInfo> removedData = new List<IDeviceInfo>();

                // Locks on the collection object itself. DeviceList must already exist; with a
                // null list the lock throws and the catch below logs it, so nothing is merged.
                lock (this.DeviceList)
                {
                    // Removals are collected first and applied after the enumeration, because
                    // removing from the collection while enumerating it would invalidate the
                    // enumerator.
                    using (IEnumerator<IDeviceInfo> ie = DeviceList.GetEnumerator())
                    {
                        while (ie.MoveNext())
                        {
                            IDeviceInfo device = ie.Current;
                            if (newData.FirstOrDefault(op => string.Compare(op.SerialNumber, device.SerialNumber, true) == 0) == null)
                            {
                                removedData.Add(device);
                            }
                        }
                    }

                    foreach (var item in removedData)
                    {
                        _log.InfoFormat("RefreshDasList remove {0}", item.SerialNumber);
                        this.DeviceList.Remove(item);
                    }

                    // A scan entry whose serial already exists keeps the listed object; only
                    // unseen serials are added. Example: two scan entries sharing serial X with
                    // none listed add the first and drop the second.
                    foreach (var ds in newData)
                    {
                        IDeviceInfo das = this.DeviceList.FirstOrDefault(op => string.Compare(op.SerialNumber, ds.SerialNumber, true) == 0);
                        if (das != null)
                        {
                            if (das.IsExistSlots)
                            {
                                das.MemoryCards = ds.MemoryCards;
                            }
                        }
                        else
                        {
                            _log.InfoFormat("RefreshDasList add {0}", ds.SerialNumber);
                            this.DeviceList.Add(ds);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                _log.ErrorFormat("RefreshDasList ex: {0}", ex.ToString());
            }
        }
        
        /// <summary>
        /// Builds a fresh list without touching DeviceList: bNormal covers disks reported by
        /// Win32_DiskDrive, bTbt covers devices found by walking Thunderbolt controllers. RemoveDas
        /// calls it with bNormal false to learn which Thunderbolt devices are still present. Normal
        /// devices go in first so the Thunderbolt pass can strip their disks from the Thunderbolt
        /// entries.
        /// </summary>
        private List<IDeviceInfo> GetDeviceList(bool bNormal = true, bool bTbt = true)
        {
            List<IDeviceInfo> allDeviceList = new List<IDeviceInfo>();
            //get all disk
            if (bNormal)
            {
                List<DeviceInfo> usbBackToBack = new List<DeviceInfo>();

                foreach (DasBasicPart dasDisk in GetAllExternalDas())
                {
                    // Storage-space disks become one or more pool devices via
                    // MSStorageSpaceDetector.Detect instead of going through GetDeviceDetail; a
                    // null or empty result adds nothing for that disk.
                    if (dasDisk.IsMicrosoftStorageSpaceDevice)
                    {
                        List<IDeviceInfo> spaceDevice = new List<IDeviceInfo>();
                        if (dasDisk.IsMicrosoftStorageSpaceDevice)
                        {
                            spaceDevice = MSStorageSpaceDetector.Instance.Detect(dasDisk.DeviceID, dasDisk.SerialNumber);
                        }

                        if (spaceDevice != null && spaceDevice.Count > 0)
                        {
                            foreach (var dev in spaceDevice)
                            {
                                if (dev != null)
                                {
                                    dev.IsStoragePoolDevice = true;
                                    _log.ErrorFormat("GetDeviceList: Get normal device [{0}] from Microsoft Storage Space Device", dev.SerialNumber);
                                    // The as cast yields null for a Detect result that is not a
                                    // DeviceInfo, and AddCommonDevice then ignores it.
                                    AddCommonDevice(dev as DeviceInfo, allDeviceList);
                                }
                            }
                        }
                    }
                    else //normal disk
                    {

                        DeviceInfo usbDevice = null;
                        // GetDeviceDetail can yield a main device, a USB device through the out
                        // parameter, both or neither. USB devices are held back until all main
                        // devices are listed so they can be attached under their parent.
                        DeviceInfo device = DeviceInfoHelper.GetDeviceDetail(dasDisk, out usbDevice);
                        if (device != null)
                        {
                            _log.ErrorFormat("Get normal device {0}, {1}", device.Caption, device.SerialNumber);
                            AddCommonDevice(device, allDeviceList);
                        }

                        if (usbDevice != null)
                        {
                            usbBackToBack.Add(usbDevice);
                        }
                    }
                }

                _log.InfoFormat("GetDeviceList  start");
                // Attaches each held-back USB device under every listed device whose
                // CheckUsbDeviceID matches the parent found from the USB device's VID and PID. The
                // USB devices themselves never enter allDeviceList.
                foreach (DeviceInfo d in usbBackToBack)
                {
                    string parentPNPDeviceId = string.Empty;
                    int grandFatherVid = 0;
                    int grandFatherPid = 0;

                    int pid = d.PID;
                    DeviceInfoHelper.GetDeviceParent(d.VID, pid, ref parentPNPDeviceId, ref grandFatherVid, ref grandFatherPid);

                    if (!string.IsNullOrEmpty(parentPNPDeviceId))
                    {
                        foreach (IDeviceInfo trimDevice in allDeviceList)
                        {
                            AddToUSBDeviceList(parentPNPDeviceId, trimDevice, d);
                        }
                    }
                }

                // Second pass nests listed devices under one another: a device whose parent
                // matches another entry is also recorded as that entry's USB child while staying
                // in the top-level list. The DeviceID check keeps a device from being attached to
                // itself.
                foreach (IDeviceInfo device in allDeviceList)
                {
                    string parentPNPDeviceId = string.Empty;
                    int grandFatherVid = 0;
                    int grandFatherPid = 0;
                    int pid = device.PID;
                    DeviceInfoHelper.GetDeviceParent(device.VID, pid, ref parentPNPDeviceId, ref grandFatherVid, ref grandFatherPid);

                    if (!string.IsNullOrEmpty(parentPNPDeviceId))
                    {
                        foreach (IDeviceInfo trimDevice in allDeviceList)
                        {
                            if (trimDevice.DeviceID != device.DeviceID)
                            {
                                AddToUSBDeviceList(parentPNPDeviceId, trimDevice, device);
                            }
                        }
                    }
                }
            }

            //tbt
            if (bTbt)
            {
                List<ThunderboltController> controllers = Device.GetThunderboltController();
                if (controllers != null)
                {
                    // checkedNodes is shared state in Device and is cleared before the controllers
                    // are walked; AddDas clears it the same way before its own walk.
                    Device.checkedNodes.Clear();
                    foreach (var controller in controllers)
                    {
                        DeviceInfo tbtDevice = Device.GetThunderboltDevice(controller);
                        if (tbtDevice != null)
                        {
                            tbtDevice.IsThunderboltDevice = true;
                            // Works on a snapshot of the list so far; DiskParts of the Thunderbolt
                            // device that already appear as normal devices with the same DeviceID
                            // are dropped from it.
                            RemoveDuplicateDisk(tbtDevice, allDeviceList.ToList());
                            _log.ErrorFormat("Get tbt device {0}, {1}", tbtDevice.Caption, tbtDevice.SerialNumber);
                            // Serial numbers are recorded after duplicate removal, so only disks
                            // not already listed as normal devices are saved, and before
                            // AddTbtDevice adds the device.
                            SaveTbtDrivesSN(tbtDevice);
                            SetDeviceHidSerialNumber(tbtDevice);

                            //save tbt device list
                            AddTbtDevice(tbtDevice, allDeviceList);
                        }
                    }
                }
            }

            _log.InfoFormat($"GetDeviceList :{allDeviceList.Count}");
            return allDeviceList;
        }

        /// <summary>
        /// Takes the fourth piece of a PNP device ID split on backslash and ampersand, with empty
        /// pieces skipped, and removes every MSFT20 and MSFT30 from it. Example:
        /// USB\VID_1&amp;PID_2\MSFT30ABC splits into USB, VID_1, PID_2, MSFT30ABC and yields ABC.
        /// An ID with fewer than four pieces throws inside the try and yields an empty string, as
        /// null or empty input does.
        /// </summary>
        private string GetSerialnumberFromDeviceID(string deviceID)
        {
            if (string.IsNullOrEmpty(deviceID))
            {
                return string.Empty;
            }

            try
            {
                return deviceID.Split(new string[] { "\\", "&" }, StringSplitOptions.RemoveEmptyEntries)[3].Replace
                ("MSFT20", "")
                .Replace("MSFT30", "");
            }
            catch (Exception ex)
            {
                this._log.ErrorFormat($"Fail to compare parentPNPDeviceId:{deviceID}   {ex}");
            }

            return string.Empty;
        }

        /// <summary>
        /// Creates the list as a BindableCollection on first use and clears it on later calls, so
        /// subscribers keep the same instance but see every device removed and added again. The
        /// CD-ROM list is rebuilt in the same pass.
        /// </summary>
        private void InitDeviceList()
        {
            if (_deviceList == null)
            {
                _deviceList = new BindableCollection<IDeviceInfo>();
            }
            else
            {
                _deviceList.Clear();
            }

            List<IDeviceInfo> devices = this.GetDeviceList();
            if (devices != null)
            {
                foreach (IDeviceInfo item in devices)
                {
                    _deviceList.Add(item);
                }
            }

            RefreshCDRomDirves();
        }

        /// <summary>
        /// Rebuilds CDRomDriveList from a WMI query under lockerCDRom; no OnCDRomDriveChanged
        /// events are raised for this rebuild.
        /// </summary>
        private void RefreshCDRomDirves()
        {
            _log.Debug("RefreshCDRomDirves");

            lock (this.lockerCDRom)
            {
                this.CDRomDriveList.Clear();
                this.GetCDRomDrives()
                     .ToList()
                     .ForEach(cdDrive =>
                     {
                         this.CDRomDriveList.Add(cdDrive);
                     });
            }
        }

        /// <summary>
        /// Drops from device.DiskParts every part whose DeviceID exactly matches a device in list.
        /// Matches are collected first because removing from DiskParts while enumerating it would
        /// invalidate the enumerator. A null DiskParts is left alone.
        /// </summary>
        private void RemoveDuplicateDisk(IDeviceInfo device, List<IDeviceInfo> list)
        {
            if (device.DiskParts != null)
            {
                List<DasBasicPart> tmp = new List<DasBasicPart>();
                foreach (DasBasicPart par in device.DiskParts)
                {
                    if (list.FirstOrDefault(o => o.DeviceID == par.DeviceID) != null)
                    {
                        tmp.Add(par);
                    }
                }

                foreach (DasBasicPart par in tmp)
                {
                    device.DiskParts.Remove(par);
                }
            }
        }

        /// <summary>
        /// Adds one disk-backed device to list or folds it into an existing entry, holding a lock
        /// on list throughout. A removable memory card is nested under a Thunderbolt device that
        /// claims it, else under the entry with the same ParentVID, ParentPID and
        /// GrandfatherPnpDeviceID, else parked in _memoryCards. Any other device first adopts
        /// parked cards with that same parent triple, then is added, merged or skipped by DeviceID
        /// and FullSerialNumber.
        /// </summary>
        private void AddCommonDevice(DeviceInfo device, IList<IDeviceInfo> list)
        {
            if (device == null || list == null)
            {
                return;
            }

            lock (list)
            {
                // Both flags are needed to take the card path; a memory card that is not removable
                // media goes through the normal device path.
                if (device.IsMemoryCard && device.IsRemovableMedia)
                {
                    // check memory card belongs to tb3 or normal device
                    bool found = false;
                    // Only Thunderbolt entries are asked first, and the first one for which
                    // CheckIsMemoryCardBelongsToDevice returns true takes the card.
                    foreach (var item in list)
                    {
                        if (!item.IsThunderboltDevice)
                        {
                            continue;
                        }

                        if (Device.CheckIsMemoryCardBelongsToDevice(item, device))
                        {
                            AddMemoryCardToDevice(item, device);
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        IDeviceInfo parent = list.FirstOrDefault(p => p.ParentVID == device.ParentVID
                           && p.ParentPID == device.ParentPID
                           && string.Compare(p.GrandfatherPnpDeviceID, device.GrandfatherPnpDeviceID, true) == 0);

                        if (parent != null)
                        {
                            _log.InfoFormat("removable media / memory card found parent device: " + parent.Caption);
                            // The parent is marked as having slots, which also lets a later merge
                            // in updateRefreshDasListCompleted copy memory cards onto it.
                            parent.IsExistSlots = true;
                            AddMemoryCardToDevice(parent, device);
                        }
                        else
                        {
                            _log.InfoFormat("removable media / memory card didn't find parent device, add to list to wait.");
                            // Parking is deduplicated by PNPDeviceID, so a card reported twice
                            // before its parent appears is stored once, keeping the first object.
                            IDeviceInfo realMc = _memoryCards.FirstOrDefault(p => p.PNPDeviceID == device.PNPDeviceID);
                            if (realMc == null)
                            {
                                _memoryCards.Add(device);
                            }
                        }

                    }
                }
                else
                {
                    _log.InfoFormat("normal device, will check is exist memory card child.");
                    // cards is a deferred query over _memoryCards; it is copied with ToList before
                    // the loop and removals happen afterwards, so the parked list is not changed
                    // while the query enumerates it. Cards matched here leave _memoryCards.
                    IEnumerable<IDeviceInfo> cards = _memoryCards.Where(p => p.ParentVID == device.ParentVID && p.ParentPID == device.ParentPID
                        && string.Compare(p.GrandfatherPnpDeviceID, device.GrandfatherPnpDeviceID, true) == 0);
                    if (cards.Any())
                    {
                        _log.InfoFormat($"get child, count: {cards.Count()}");
                        device.IsExistSlots = true;
                        List<IDeviceInfo> removeChild = new List<IDeviceInfo>();
                        foreach (IDeviceInfo card in cards.ToList())
                        {
                            _log.InfoFormat("add child: " + card.Caption);
                            AddMemoryCardToDevice(device, card);
                            removeChild.Add(card);
                        }

                        if (removeChild.Count > 0)
                        {
                            removeChild.ForEach(o =>
                            {
                                _memoryCards.Remove(o);
                            });
                        }
                    }
                    else
                    {
                        _log.InfoFormat("not found memory card child");
                    }

                    // Entries are matched by DeviceID first, ignoring case; a device already
                    // present with the same DeviceID is skipped and nothing is merged.
                    IDeviceInfo existDevice = list.FirstOrDefault(o => string.Compare(o.DeviceID, device.DeviceID, true) == 0);
                    if (existDevice == null)
                    {
                        _log.InfoFormat("AddCommonDevice: {0}, {1}", device.SerialNumber, device.DeviceID);
                        // A different DeviceID with the same FullSerialNumber is treated as
                        // another disk of the same device and merged. Example: an entry with
                        // Capacity 500 and one part receives a device with Capacity 1000 and two
                        // parts; it ends with Capacity 1500, three DiskParts and the new
                        // partitions appended. The incoming object itself is not added.
                        DeviceInfo exist = list.FirstOrDefault(o => string.Compare(o.FullSerialNumber, device.FullSerialNumber, true) == 0) as DeviceInfo;
                        if (exist == null)
                        {
                            _log.InfoFormat("AddCommonDevice: new {0}, {1}", device.SerialNumber, device.DeviceID);
                            // A device added through this path is always stored as
                            // non-Thunderbolt, whatever the flag held before.
                            device.IsThunderboltDevice = false;
                            list.Add(device);
                        }
                        else
                        {
                            _log.InfoFormat("AddCommonDevice: exist {0}, {1}", device.SerialNumber, device.DeviceID);

                            exist.Capacity += device.Capacity;

                            if (exist.DiskParts == null)
                            {
                                exist.DiskParts = new List<DasBasicPart>();
                            }

                            if (device.DiskParts != null)
                            {
                                exist.DiskParts.AddRange(device.DiskParts);
                            }

                            if (exist._partitions == null)
                            {
                                exist._partitions = new ObservableCollection<IDevicePartitions>();
                            }

                            if (exist._partitions != null && device.Partitions != null)
                            {
                                foreach (var part in device.Partitions)
                                {
                                    exist._partitions.Add(part);
                                }
                            }
                        }
                    }
                    else
                    {
                        _log.InfoFormat("AddCommonDevice already exist: {0}, {1}", device.SerialNumber, device.DeviceID);
                    }
                }
            } 
        }

        /// <summary>
        /// Adds a Thunderbolt device after pulling in any parked memory cards that
        /// CheckIsMemoryCardBelongsToDevice assigns to it. It does not look for an existing entry;
        /// AddDas checks DeviceID before calling, and GetDeviceList builds a fresh list.
        /// </summary>
        private void AddTbtDevice(DeviceInfo device, IList<IDeviceInfo> list)
        {
            if (device == null || list == null)
            {
                return;
            }

            lock (list)
            {
                if (this._memoryCards != null && this._memoryCards.Count > 0)
                {
                    // Claimed cards are collected during the loop and removed after it, so
                    // _memoryCards is not changed while being enumerated.
                    List<IDeviceInfo> removedCards = new List<IDeviceInfo>();
                    foreach (IDeviceInfo memoryCard in _memoryCards)
                    {
                        if (Device.CheckIsMemoryCardBelongsToDevice(device, memoryCard))
                        {
                            AddMemoryCardToDevice(device, memoryCard);
                            device.IsExistSlots = true;
                            removedCards.Add(memoryCard);
                        }
                    }

                    if (removedCards.Count > 0)
                    {
                        removedCards.ForEach(o =>
                        {
                            _memoryCards.Remove(o);
                        });
                    }
                }

                list.Add(device);
            }
        }

        /// <summary>
        /// Keeps MemoryCards unique by PNPDeviceID: a card with a known PNPDeviceID replaces the
        /// stored object, so the newest data wins, and an unknown one is appended. Exceptions, for
        /// example from a null MemoryCards collection, are logged instead of propagating.
        /// </summary>
        private void AddMemoryCardToDevice(IDeviceInfo device, IDeviceInfo memoryCard)
        {
            if (device == null || memoryCard == null)
            {
                return;
            }

            try
            {
                IDeviceInfo deviceInfo = device.MemoryCards.FirstOrDefault(p => p.PNPDeviceID == memoryCard.PNPDeviceID);
                if (deviceInfo == null)
                {
                    _log.InfoFormat("already exist memory card in device, memory card device ID: " + memoryCard.DeviceID);
                    device.MemoryCards.Add(memoryCard);
                }
                else
                {
                    device.MemoryCards.Remove(deviceInfo);
                    device.MemoryCards.Add(memoryCard);
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("AddMemoryCardToDevice ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Handles one Win32_DiskDrive arrival, called from the disk-added handler under _locker,
        /// and changes _deviceList in place. Storage-space disks add their pool devices; other
        /// disks go through GetDeviceDetail. When that yields no main device the Thunderbolt buses
        /// are walked instead, and any USB device it yielded is nested under its parent afterwards.
        /// </summary>
        private void AddDas(DasBasicPart disk)
        {
            _log.DebugFormat("system notify add device: {0}", disk.ToString());

            if (disk.IsMicrosoftStorageSpaceDevice)
            {
                this._log.ErrorFormat("This disk[" + disk.PNPDeviceID + "] is Microsoft Storage Space Device");
                List<IDeviceInfo> spaceDevice = new List<IDeviceInfo>();
                if (disk.IsMicrosoftStorageSpaceDevice)
                {
                    spaceDevice = MSStorageSpaceDetector.Instance.Detect(disk.DeviceID, disk.SerialNumber);
                }

                if (spaceDevice != null && spaceDevice.Count > 0)
                {
                    foreach (var dev in spaceDevice)
                    {
                        if(dev != null)
                        {
                            dev.IsStoragePoolDevice = true;
                            _log.ErrorFormat("AddDas: Get normal device [{0}] from Microsoft Storage Space Device", dev.SerialNumber);
                            AddCommonDevice(dev as DeviceInfo, this._deviceList);
                        }
                    }
                }
            }
            else
            {
                DeviceInfo device = null;

                DeviceInfo usbDevice = null;
                device = DeviceInfoHelper.GetDeviceDetail(disk, out usbDevice);
                if (device != null)
                {
                    _log.ErrorFormat("Add normal device {0}, {1}", device.Caption, device.SerialNumber);
                    AddCommonDevice(device, this._deviceList);

                    // After adding, the new device is also nested under any other entry that is
                    // its USB parent, mirroring the second pass of GetDeviceList.
                    string parentPNPDeviceId = string.Empty;
                    int grandFatherVid = 0;
                    int grandFatherPid = 0;

                    int pid = device.PID;
                    DeviceInfoHelper.GetDeviceParent(device.VID, pid, ref parentPNPDeviceId, ref grandFatherVid, ref grandFatherPid);

                    if (!string.IsNullOrEmpty(parentPNPDeviceId))
                    {
                        foreach (IDeviceInfo trimDevice in this._deviceList)
                        {
                            if (trimDevice.DeviceID != device.DeviceID)
                            {
                                AddToUSBDeviceList(parentPNPDeviceId, trimDevice, device);
                            }
                        }
                    }
                }
                else
                {
                    // A disk with no main device is looked for behind the Thunderbolt controllers:
                    // every controller is walked again and each Thunderbolt device not yet listed
                    // by DeviceID is added, so one arrival can add several Thunderbolt devices.
                    List<ThunderboltController> controllers = Device.GetThunderboltController();
                    if (controllers != null)
                    {
                        Device.checkedNodes.Clear();
                        foreach (var controller in controllers)
                        {
                            device = Device.GetThunderboltDevice(controller);
                            if (device != null)
                            {
                                SaveTbtDrivesSN(device);
                                device.IsThunderboltDevice = true;
                                SetDeviceHidSerialNumber(device);
                                // Runs against a snapshot so DiskParts already shown as normal
                                // devices are removed before the existence check below.
                                this.RemoveDuplicateDisk(device, this._deviceList.ToList());

                                // exist?
                                if (this._deviceList.FirstOrDefault(o => string.Compare(o.DeviceID, device.DeviceID, true) == 0) == null)
                                {
                                    _log.ErrorFormat("Add tbt device {0}, {1}", device.Caption, device.SerialNumber);
                                    AddTbtDevice(device, this._deviceList);
                                }
                            }
                        }
                    }

                    ////ADD USB child
                    if (usbDevice != null)
                    {
                        string parentPNPDeviceId = string.Empty;
                        int grandFatherVid = 0;
                        int grandFatherPid = 0;

                        int pid = usbDevice.PID;
                        DeviceInfoHelper.GetDeviceParent(usbDevice.VID, pid, ref parentPNPDeviceId, ref grandFatherVid, ref grandFatherPid);

                        if (!string.IsNullOrEmpty(parentPNPDeviceId))
                        {
                            foreach (IDeviceInfo trimDevice in this._deviceList)
                            {
                                AddToUSBDeviceList(parentPNPDeviceId, trimDevice, usbDevice);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles one Win32_DiskDrive removal. A listed device with the disk's DeviceID is removed
        /// after its USB children are detached. Otherwise the disk may belong to a Thunderbolt
        /// device: an entry missing from a fresh Thunderbolt scan is removed, or else the disk is
        /// stripped from Thunderbolt entries' DiskParts and an entry left with none is removed.
        /// Errors are logged.
        /// </summary>
        private void RemoveDas(DasBasicPart disk)
        {
            try
            {
                this._log.DebugFormat("system notify remove device: {0}", disk.ToString());

                if (this._deviceList != null)
                {
                    // serialnumber only feeds the log line written before the removal.
                    string serialnumber = DeviceInfoHelper.GetSNOnly(disk);
                    IDeviceInfo existing = this._deviceList.FirstOrDefault(d => d.DeviceID == disk.DeviceID);

                    if (existing != null)
                    {
                        if (existing.UsbDevices != null && existing.UsbDevices.Count > 0)
                        {
                            // Children are detached from the last index down so each
                            // RemoveFromUsbDevices call leaves the lower indexes valid; each
                            // successful detach raises OnUsbDeviceChanged with false before the
                            // main device leaves the list.
                            for (int index = existing.UsbDevices.Count - 1; index >= 0; index--)
                            {
                                try
                                {
                                    IDeviceInfo usbDevice = existing.UsbDevices[index];
                                    var result = existing.RemoveFromUsbDevices(usbDevice);
                                    _log.ErrorFormat($"Start to RemoveFromUsbDevices result = {result}; " +
                                                     $"dasSummary-SN：{existing.SerialNumber}; dasSummary-Capacity：{existing.Capacity}; " +
                                                     $"usb-SN：{usbDevice?.SerialNumber}; usb-Capacity：{usbDevice?.Capacity};");
                                    if (result && this.OnUsbDeviceChanged != null)
                                    {
                                        this.OnUsbDeviceChanged(false, existing, usbDevice);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    _log.ErrorFormat("Start to RemoveFromUsbDevices ex: {0}", ex.ToString());
                                }
                            }
                        }

                        this._log.InfoFormat("remove device: {0}, {1}", serialnumber, disk.PNPDeviceID);
                        //remove pc 
                        this._deviceList.Remove(existing);
                    }
                    else
                    {
                        // Scans only Thunderbolt controllers; the result is compared by
                        // PNPDeviceID, ignoring case, against the Thunderbolt entries already
                        // listed.
                        List<IDeviceInfo> devices = this.GetDeviceList(false, true);
                        bool tbtFound = false;
                        foreach (var item in this._deviceList)
                        {
                            if (item.IsThunderboltDevice)
                            {
                                tbtFound = true;
                                if (devices == null || devices.FirstOrDefault(o => string.Compare(o.PNPDeviceID, item.PNPDeviceID, true) == 0) == null)
                                {
                                    if (item.UsbDevices != null && item.UsbDevices.Count > 0)
                                    {
                                        for (int index = item.UsbDevices.Count - 1; index >= 0; index--)
                                        {
                                            try
                                            {
                                                IDeviceInfo usbDevice = item.UsbDevices[index];
                                                var result = item.RemoveFromUsbDevices(usbDevice);
                                                _log.ErrorFormat($"Start to RemoveFromUsbDevices result = {result}; " +
                                                                 $"tbtDevice-SN: {item.SerialNumber};" +
                                                                 $"tbtDevice-Capacity: {item.Capacity}; " +
                                                                 $"usb-SN：{usbDevice?.SerialNumber}; usb-Capacity：{usbDevice?.Capacity};");
                                                if (result && this.OnUsbDeviceChanged != null)
                                                {
                                                    this.OnUsbDeviceChanged(false, item, usbDevice);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                _log.ErrorFormat("Start to RemoveFromUsbDevices ex: {0}", ex.ToString());
                                            }

                                        }
                                    }
                                    // Only the first missing Thunderbolt entry is removed per
                                    // event, and returning right after the removal also ends the
                                    // foreach over the collection just changed.
                                    this._deviceList.Remove(item);
                                    return;
                                }
                            }
                        }

                        // With no Thunderbolt entry listed nothing else can hold the disk, so
                        // handling ends here.
                        if (!tbtFound)
                        {
                            return;
                        }

                        // Example: a Thunderbolt entry with DiskParts X and Y loses X on the first
                        // removal event and stays listed; when Y goes too its DiskParts is empty
                        // and the entry is removed. DeviceID is compared ignoring case.
                        foreach (IDeviceInfo item in this._deviceList)
                        {
                            if (item.IsThunderboltDevice && item.DiskParts != null && item.DiskParts.Count > 0)
                            {
                                List<DasBasicPart> tmpList = new List<DasBasicPart>();
                                foreach (var disk2 in item.DiskParts)
                                {
                                    if (string.Compare(disk2.DeviceID, disk.DeviceID, true) == 0)
                                    {
                                        tmpList.Add(disk2);
                                    }
                                }

                                foreach (var tmp in tmpList)
                                {
                                    item.DiskParts.Remove(tmp);
                                }

                                if (item.DiskParts.Count <= 0)
                                {
                                    this._deviceList.Remove(item);
                                    // Returning right away means at most one entry is removed per
                                    // event and the foreach does not continue over the changed
                                    // collection.
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("RemoveDas ex: {0}", ex.ToString());
            }

        }

        /// <summary>
        /// Returns a DasBasicPart for every Win32_DiskDrive row in query order. Enumeration runs
        /// under _locker, so it does not interleave with the disk-added and disk-removed handlers
        /// that hold the same lock.
        /// </summary>
        private List<DasBasicPart> GetAllExternalDas()
        {
            List<DasBasicPart> disks = new List<DasBasicPart>();
            using (ManagementObjectSearcher diskSearch = new ManagementObjectSearcher(RemovableDiskQuery))
            {
                lock (this._locker)
                {
                    foreach (ManagementBaseObject diskManagementObject in diskSearch.Get())
                    {
                        DasBasicPart tmp = Device.GetDisk((ManagementObject)diskManagementObject);
                        disks.Add(tmp);
                        _log.InfoFormat("GetAllExternalDas {0}", tmp.SerialNumber);
                    }
                }
            }

            return disks;
        }

        /// <summary>
        /// Passes the serial number of each DiskPart to Utility.InsertTbtDriveSN; a device with
        /// null or empty DiskParts records nothing.
        /// </summary>
        private void SaveTbtDrivesSN(DeviceInfo device)
        {
            if (device == null)
            {
                return;
            }

            //save tbt drives SN
            if (device.DiskParts != null && device.DiskParts.Count > 0)
            {
                foreach (var item in device.DiskParts)
                {
                    DeviceManage.Helper.Utility.InsertTbtDriveSN(item.SerialNumber);
                }
            }
        }

        /// <summary>
        /// Only a device with PID 26 and VID 3, and only when OnTbtDeviceDetected has a subscriber,
        /// asks that event for a serial number; a null or empty answer leaves HidSerialNumber as it
        /// was.
        /// </summary>
        private void SetDeviceHidSerialNumber(DeviceInfo device)
        {
            if (device == null)
            {
                return;
            }

            //handle removable device cannot get sn from wmi
            if (device.PID == 26 && device.VID == 3 && this.OnTbtDeviceDetected != null)
            {
                string sn = this.OnTbtDeviceDetected(device.PID, device.VID);
                if (!string.IsNullOrEmpty(sn))
                {
                    device.HidSerialNumber = sn;
                }
            }
        }

        /// <summary>
        /// Creates and starts the Win32_DiskDrive creation watcher. Its handler takes _locker, so
        /// arrivals and removals are handled one at a time, and passes each new disk to AddDas.
        /// Creation errors and a failed Start are each logged without rethrowing, so Initial still
        /// counts this step as done.
        /// </summary>
        private void DiskAddedWatcher()
        {
            _log.ErrorFormat("start added watcher");
            try
            {
                WqlEventQuery query = new WqlEventQuery(RemovableDiskAddedWatcherQuery);
                this._diskAddedWatcher = new ManagementEventWatcher(scope, query);

                this._diskAddedWatcher.EventArrived += new EventArrivedEventHandler((sender, e) =>
                {
                    lock (this._locker)
                    {
                        _log.ErrorFormat("Add Locker in");
                        // TargetInstance holds the created Win32_DiskDrive and is disposed when
                        // the handler finishes; an event without it is ignored.
                        using (var c = e.NewEvent["TargetInstance"] as ManagementBaseObject)
                        {
                            if (c != null)
                            {
                                var device = Device.GetDisk(c);
                                this.AddDas(device);
                            }
                        }
                        _log.ErrorFormat("Add Locker out");
                    }
                });

                try
                {
                    this._diskAddedWatcher.Start();
                }
                catch (Exception ex)
                {
                    this._log.ErrorFormat($"_diskAddedWatcher.Start() exx: {ex}");
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("DiskAddedWatcher ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Creates and starts the Win32_DiskDrive deletion watcher, handled under _locker.
        /// Storage-space disks go to MSStorageSpaceDetector.Remove, and their pool entries leave
        /// the list in Detector_OnStorageSpaceDeviceRemovedEvent when the detector raises it; other
        /// disks go to RemoveDas. Errors are logged as in DiskAddedWatcher.
        /// </summary>
        private void DiskRemovedWatcher()
        {
            _log.ErrorFormat("start removed watcher");
            try
            {
                WqlEventQuery query = new WqlEventQuery(RemovableDiskRemovedWatcherQuery);
                _diskRemovedWatcher = new ManagementEventWatcher(scope, query);
                _diskRemovedWatcher.EventArrived += new EventArrivedEventHandler((sender, e) =>
                   {
                       lock (this._locker)
                       {
                           _log.ErrorFormat("Remove Locker in");
                           using (var c = e.NewEvent["TargetInstance"] as ManagementBaseObject)
                           {
                               if (c != null)
                               {
                                   var device = Device.GetDisk(c);

                                   if (device.IsMicrosoftStorageSpaceDevice)
                                   {
                                       MSStorageSpaceDetector.Instance.Remove(device.DeviceID);
                                   }
                                   else
                                   {
                                       this.RemoveDas(device);
                                   }
                               }
                           }
                           _log.ErrorFormat("Remove Locker out");
                       }
                   });

                try
                {
                    this._diskRemovedWatcher.Start();
                }
                catch (Exception ex)
                {
                    this._log.ErrorFormat($"_diskRemovedWatcher.Start() exx: {ex}");
                }
            }
            catch (Exception ex2)
            {
                _log.ErrorFormat("DiskRemovedWatcher ex: " + ex2.ToString());
            }
        }

        //drive letter changed monitor
        private void LocalDiskChangedWatcher()
        {
            // Watches Win32_LogicalDisk creation and deletion, each polled every 2 seconds. Both
            // handlers call Utility.ClearInternalDrives and then raise LocalDiskChanged with
            // Connected or Disconnected plus the raw WMI event. Errors from building the queries
            // or watchers are not caught here and reach the catch in Initial; only Start failures
            // are logged locally.
            this._log.ErrorFormat("start LocalDiskChangedWatcher");
            WqlEventQuery localdiskWatcherAddedQuery = new WqlEventQuery(DeviceManager.LocalDiskAddedWatcherQuery);
            this._localdiskAddedWatcher = new ManagementEventWatcher(this.scope, localdiskWatcherAddedQuery);
            this._localdiskAddedWatcher.EventArrived += new EventArrivedEventHandler((object sender, EventArrivedEventArgs e) =>
            {
                // ClearInternalDrives runs before listeners are told, on the thread that delivers
                // the WMI event.
                Utility.ClearInternalDrives();
                if (this.LocalDiskChanged != null)
                {
                    this.LocalDiskChanged(this, new LogicalDiskEventArrivedEventArgs
                    {
                        DeviceEventType = DeviceEventType.Connected,
                        EventArrivedEventArgs = e
                    });
                }
            });
            try
            {
                this._localdiskAddedWatcher.Start();
            }
            catch (Exception ex)
            {
                this._log.ErrorFormat("_localdiskAddedWatcher.Start() ex: {0}", ex);
            }

            // The same local is reused for the deletion query.
            localdiskWatcherAddedQuery = new WqlEventQuery(DeviceManager.LocalDiskRemovedWatcherQuery);
            this._localdiskRemovedWatcher = new ManagementEventWatcher(this.scope, localdiskWatcherAddedQuery);
            this._localdiskRemovedWatcher.EventArrived += new EventArrivedEventHandler((object sender, EventArrivedEventArgs e) =>
            {
                Utility.ClearInternalDrives();

                if (this.LocalDiskChanged != null)
                {
                    this.LocalDiskChanged(this, new LogicalDiskEventArrivedEventArgs()
                    {

                        DeviceEventType = DeviceEventType.Disconnected,
                        EventArrivedEventArgs = e
                    });
                }
            });
            try
            {
                this._localdiskRemovedWatcher.Start();
            }
            catch (Exception ex)
            {
                this._log.ErrorFormat("_localdiskRemovedWatcher.Start() ex: {0}", ex);
            }
        }

        //end drive letter changed monitor

        private ManagementEventWatcher GetEventWatcher(string watcherType)
        {
            // Builds an unstarted watcher for watcherType events on
            // Win32_DiskDriveToDiskPartition, the link between a disk and its partitions, polled
            // every 3 seconds in its own CIMV2 scope with EnablePrivileges set. Returns null after
            // logging if construction fails, and both partition watcher methods skip setup on
            // null.
            try
            {
                _log.InfoFormat("create watcher: " + watcherType);
                // Example: watcherType __InstanceCreationEvent gives a query for new
                // disk-to-partition links, __InstanceDeletionEvent one for removed links.
                WqlEventQuery wqlevQuery = new WqlEventQuery(watcherType, new TimeSpan(0, 0, 3), "TargetInstance ISA 'Win32_DiskDriveToDiskPartition'");
                ManagementScope managementScope = new ManagementScope(@"root\CIMV2");

                managementScope.Options.EnablePrivileges = true;

                return new ManagementEventWatcher(managementScope, wqlevQuery);
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("GetEventWatcher ex: " + ex.ToString());
            }

            return null;
        }

        #region PhysicalMeidaAddedWatcher / PhysicalMeidaRemovedWatcher
        
        /// <summary>
        /// On a new disk-to-partition link, rescans all disks in the background and adds
        /// storage-space pool devices and removable-media devices to _deviceList through
        /// AddCommonDevice, then nests USB devices as GetDeviceList does and raises
        /// OnMemoryCardChanged. Non-removable disks from the rescan are not added here. The handler
        /// returns as soon as the task is scheduled.
        /// </summary>
        private void PhysicalMediaAddedWatcher()
        {
            _physicalMeidaAddedWatcher = GetEventWatcher("__InstanceCreationEvent");
            if (_physicalMeidaAddedWatcher != null)
            {
                _physicalMeidaAddedWatcher.EventArrived += new EventArrivedEventHandler((sender, e) =>
                {
                    try
                    {
                        _log.ErrorFormat("_physicalMeidaAddedWatcher.EventArrived");

                        using (ManagementBaseObject c = e.NewEvent["TargetInstance"] as ManagementBaseObject)
                        {
                            if (c != null)
                            {
                                // Links whose Dependent reference does not end in 0 followed by a
                                // closing quote are ignored; a null Dependent throws and the catch
                                // below logs it.
                                string dependent = c["Dependent"] as string;
                                if (!dependent.EndsWith("0\""))
                                {
                                    return;
                                }

                                // The lock covers only scheduling the task, so two events can
                                // still run their rescans at the same time.
                                lock (this._physicalLocker)
                                {
                                    Task.Factory.StartNew(() =>
                                    {
                                        List<DeviceInfo> usbBackToBack = new List<DeviceInfo>();

                                        foreach (DasBasicPart dasDisk in GetAllExternalDas())
                                        {
                                            if (dasDisk.IsMicrosoftStorageSpaceDevice)
                                            {
                                                List<IDeviceInfo> spaceDevice = new List<IDeviceInfo>();
                                                if (dasDisk.IsMicrosoftStorageSpaceDevice)
                                                {
                                                    spaceDevice = MSStorageSpaceDetector.Instance.Detect(dasDisk.DeviceID, dasDisk.SerialNumber);
                                                }

                                                if (spaceDevice != null && spaceDevice.Count > 0)
                                                {
                                                    foreach (var dev in spaceDevice)
                                                    {
                                                        if (dev != null)
                                                        {
                                                            dev.IsStoragePoolDevice = true;
                                                            _log.ErrorFormat("PhysicalMediaAddedWatcher: Get normal device [{0}] from Microsoft Storage Space Device", dev.SerialNumber);
                                                            AddCommonDevice(dev as DeviceInfo, this._deviceList);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                DeviceInfo usbDevice = null;
                                                DeviceInfo device = DeviceInfoHelper.GetDeviceDetail(dasDisk, out usbDevice);
                                                if (device != null)
                                                {
                                                    // Devices from GetDeviceDetail are passed on only
                                                    // when IsRemovableMedia is set; AddCommonDevice then
                                                    // nests a memory card under its parent or parks it
                                                    // until one appears.
                                                    if (device.IsRemovableMedia)
                                                    {
                                                        AddCommonDevice(device, this._deviceList);
                                                    }
                                                }

                                                if (usbDevice != null)
                                                {
                                                    usbBackToBack.Add(usbDevice);
                                                }
                                            }
                                        }

                                        foreach (DeviceInfo d in usbBackToBack)
                                        {
                                            string parentPNPDeviceId = string.Empty;
                                            int grandFatherVid = 0;
                                            int grandFatherPid = 0;

                                            int pid = d.PID;
                                            DeviceInfoHelper.GetDeviceParent(d.VID, pid, ref parentPNPDeviceId, ref grandFatherVid, ref grandFatherPid);

                                            if (!string.IsNullOrEmpty(parentPNPDeviceId))
                                            {
                                                foreach (IDeviceInfo trimDevice in this._deviceList)
                                                {
                                                    AddToUSBDeviceList(parentPNPDeviceId, trimDevice, d);
                                                }
                                            }
                                        }

                                        // Same nesting pass as in GetDeviceList but over the live
                                        // _deviceList, so children already attached are offered
                                        // again and OnUsbDeviceChanged fires only when
                                        // AddToUsbDevices accepts one.
                                        foreach (IDeviceInfo device in this._deviceList)
                                        {
                                            string parentPNPDeviceId = string.Empty;
                                            int grandFatherVid = 0;
                                            int grandFatherPid = 0;
                                            int pid = device.PID;
                                            DeviceInfoHelper.GetDeviceParent(device.VID, pid, ref parentPNPDeviceId, ref grandFatherVid, ref grandFatherPid);

                                            if (!string.IsNullOrEmpty(parentPNPDeviceId))
                                            {
                                                foreach (IDeviceInfo trimDevice in this._deviceList)
                                                {
                                                    if (trimDevice.DeviceID != device.DeviceID)
                                                    {
                                                        AddToUSBDeviceList(parentPNPDeviceId, trimDevice, device);
                                                    }
                                                }
                                            }
                                        }

                                        // Raised after every rescan, whether or not any card was
                                        // found.
                                        if (this.OnMemoryCardChanged != null)
                                        {
                                            this.OnMemoryCardChanged(this, EventArgs.Empty);
                                        }
                                    });
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.ErrorFormat("_physicalMeidaAddedWatcher ex: " + ex.ToString());
                    }
                });

                try
                {
                    _physicalMeidaAddedWatcher.Start();
                }
                catch (Exception ex2)
                {
                    _log.ErrorFormat($"_physicalMeidaAddedWatcher.Start() ex: {ex2}");
                }
            }
        }

        /// <summary>
        /// On a removed disk-to-partition link, finds the physical drive it referred to and checks
        /// each listed device. A matching USB child is detached, OnUsbDeviceChanged fires with
        /// false and handling stops; a matching memory card is marked IsSlotEmpty and
        /// OnMemoryCardChanged fires, while the card stays in MemoryCards.
        /// </summary>
        private void PhysicalMeidaRemovedWatcher()
        {
            _physicalMeidaRemovedWatcher = GetEventWatcher("__InstanceDeletionEvent");
            if (_physicalMeidaRemovedWatcher != null)
            {
                _physicalMeidaRemovedWatcher.EventArrived += new EventArrivedEventHandler((sender, e) =>
                {
                    try
                    {
                        _log.ErrorFormat("_physicalMeidaRemovedWatcher.EventArrived");

                        using (ManagementBaseObject c = e.NewEvent["TargetInstance"] as ManagementBaseObject)
                        {
                            if (c != null)
                            {
                                string dependent = c["Dependent"] as string;
                                if (!dependent.EndsWith("0\""))
                                {
                                    return;
                                }

                                bool needRefresh = false;
                                string antecedent = c["Antecedent"] as string;
                                // Example: an Antecedent ending in PHYSICALDRIVE2 followed by a
                                // quote gives PHYSICALDRIVE2 plus a quote after Substring,
                                // PHYSICALDRIVE2 after the quote is removed, and
                                // \\.\PHYSICALDRIVE2 as driveId, the form compared with DeviceID
                                // below. An Antecedent without PHYSICALDRIVE makes Substring throw
                                // and the catch logs it.
                                string driveId = string.Format(@"\\.\{0}", antecedent.Substring(antecedent.LastIndexOf("PHYSICALDRIVE")).Replace("\"", ""));

                                _log.ErrorFormat("drive ID: " + driveId);

                                // Declared outside the loop, so once set they keep their values
                                // for the devices checked after the one that set them.
                                IDeviceInfo mainDevice = null;
                                IDeviceInfo usbDevice = null;

                                foreach (IDeviceInfo device in this._deviceList)
                                {
                                    //1. usb ejected
                                    bool existInUsb = false;
                                    if (device.UsbDevices != null && device.UsbDevices.Count > 0)
                                    {
                                        foreach (IDeviceInfo subDevice in device.UsbDevices)
                                        {
                                            // DeviceID is compared to driveId case-sensitively,
                                            // and only the first matching child of each device is
                                            // taken.
                                            if (subDevice.DeviceID == driveId)
                                            {
                                                existInUsb = true;
                                                usbDevice = subDevice;
                                                break;
                                            }
                                        }
                                    }

                                    _log.ErrorFormat($"Eject usb device from Main Device: {existInUsb}");
                                    if (existInUsb && usbDevice != null)
                                    {
                                        // If RemoveFromUsbDevices returns false, handling goes on
                                        // to the memory card check and the next device instead of
                                        // stopping.
                                        var result = device.RemoveFromUsbDevices(usbDevice);
                                        _log.ErrorFormat($"Success to Remove usb device[SN: {usbDevice.SerialNumber}; Caption: {usbDevice.Caption}] from Main Device: {result}");
                                        if (result)
                                        {
                                            this.OnUsbDeviceChanged?.Invoke(false, device, usbDevice);
                                            return;
                                        }
                                    }

                                    //2. memory card ejected
                                    if (device.IsExistSlots)
                                    {
                                        // Cards are searched only on devices already marked
                                        // IsExistSlots.
                                        if (device.MemoryCards != null && device.MemoryCards.Count > 0)
                                        {
                                            foreach (var c1 in device.MemoryCards)
                                            {
                                                // There is no break, so if several cards share the
                                                // DeviceID the last one is the one marked.
                                                if (c1.DeviceID == driveId)
                                                {
                                                    mainDevice = device;
                                                    usbDevice = c1;
                                                }
                                            }
                                        }

                                        if (mainDevice != null && usbDevice != null)
                                        {
                                            // The card object stays in MemoryCards with
                                            // IsSlotEmpty set; needRefresh is reset right after
                                            // use, so one device's check raises
                                            // OnMemoryCardChanged at most once.
                                            usbDevice.IsSlotEmpty = true;
                                            needRefresh = true;
                                        }

                                        if (needRefresh)
                                        {
                                            _log.ErrorFormat("memory card added, refresh device list.");
                                            needRefresh = false;
                                            if (this.OnMemoryCardChanged != null)
                                            {
                                                this.OnMemoryCardChanged(this, EventArgs.Empty);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.ErrorFormat("_physicalMeidaRemovedWatcher ex: " + ex.ToString());
                    }
                });
                try
                {
                    _physicalMeidaRemovedWatcher.Start();
                }
                catch (Exception ex3)
                {
                    _log.ErrorFormat($"_physicalMeidaRemovedWatcher.Start() ex: {ex3}");
                }
            }
        }

        /// <summary>
        /// For each device the detector reports as removed, drops the first _deviceList entry with
        /// the same DeviceID or the same SerialNumber, both compared exactly. deviceId is only
        /// logged. Errors, such as a null removedDevices, are logged and end the loop.
        /// </summary>
        private void Detector_OnStorageSpaceDeviceRemovedEvent(string deviceId, List<IDeviceInfo> removedDevices)
        {
            _log.ErrorFormat("Detector_OnStorageSpaceDeviceRemovedEvent.EventArrived; deviceId = " + deviceId);
            try
            {
                foreach (var device in removedDevices)
                {
                    _log.ErrorFormat("Detector_OnStorageSpaceDeviceRemovedEvent, check the device's ID: " + device.DeviceID + " and SerialNumber:" + device.SerialNumber);
                    var needRemove = this._deviceList.FirstOrDefault(d => d.DeviceID == device.DeviceID || d.SerialNumber == device.SerialNumber);
                    if (needRemove != null)
                    {
                        _log.ErrorFormat("Find and Remove device: {0}, {1}", needRemove.SerialNumber, needRemove.PNPDeviceID);
                        this._deviceList.Remove(needRemove);
                    }
                    else
                    {
                        _log.ErrorFormat("Not find this device");
                    }
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat($"Exception on Detector_OnStorageSpaceDeviceRemovedEvent, the ex: {ex.ToString()}");
            }
            
            _log.ErrorFormat("Detector_OnStorageSpaceDeviceRemovedEvent.Finished");
        }

        #endregion

        /// <summary>
        /// Nests usbDevice under mainDeviceInfo when parentPNPDeviceId equals the main device's
        /// CheckUsbDeviceID, or when both yield the same non-empty serial from
        /// GetSerialnumberFromDeviceID, compared case-sensitively. Example: USB\VID_1&amp;PID_2\SN1
        /// and USB\VID_3&amp;PID_4\MSFT30SN1 both give SN1 and match. AddToUsbDevices runs only
        /// after a match, and OnUsbDeviceChanged fires with true only when it returns true.
        /// </summary>
        private void AddToUSBDeviceList(string parentPNPDeviceId, IDeviceInfo mainDeviceInfo, IDeviceInfo usbDevice)
        {
            _log.InfoFormat("Compare parent device id " + parentPNPDeviceId + ", " + mainDeviceInfo.CheckUsbDeviceID);

            bool isFound = false;

            if (parentPNPDeviceId == mainDeviceInfo.CheckUsbDeviceID)
            {
                isFound = true;
            }
            else
            {
                string parentSN = GetSerialnumberFromDeviceID(parentPNPDeviceId);
                string mainDeviceSN = GetSerialnumberFromDeviceID(mainDeviceInfo.CheckUsbDeviceID);
                if (!string.IsNullOrEmpty(parentSN) && !string.IsNullOrEmpty(mainDeviceSN) && parentSN == mainDeviceSN)
                {
                    isFound = true;
                }
            }

            if (isFound
                && mainDeviceInfo.AddToUsbDevices(usbDevice)
                && this.OnUsbDeviceChanged != null)
            {
                this.OnUsbDeviceChanged(true, mainDeviceInfo, usbDevice);
            }
        }

        #region CD-ROM drive notify

        private const string CLASS_Win32_CDROMDrive = "Win32_CDROMDrive";

        private ManagementEventWatcher _wCDRomCreateWatcher;
        private ManagementEventWatcher _wCDRomDeleteWatcher;
        private ManagementEventWatcher _wCDRomModifyWatcher;
        /// <summary>
        /// A plain instance query over Win32_CDROMDrive used by GetCDRomDrives, not an event query.
        /// </summary>
        private const string CDRomWatcherQuery = "SELECT * FROM Win32_CDROMDrive";

        /// <summary>
        /// The three CD-ROM event queries poll WMI every second for created, deleted and modified
        /// Win32_CDROMDrive instances.
        /// </summary>
        private WqlEventQuery createCDRomQuery = new WqlEventQuery("__InstanceCreationEvent", TimeSpan.FromSeconds(1), "TargetInstance ISA 'Win32_CDROMDrive'");
        private WqlEventQuery deleteCDRomQuery = new WqlEventQuery("__InstanceDeletionEvent", TimeSpan.FromSeconds(1), "TargetInstance ISA 'Win32_CDROMDrive'");
        private WqlEventQuery modifyCDRomQuery = new WqlEventQuery("__InstanceModificationEvent", TimeSpan.FromSeconds(1), "TargetInstance ISA 'Win32_CDROMDrive'");

        /// <summary>
        /// Creates and starts the CD-ROM creation watcher on the shared scope; unlike the disk
        /// watchers, a failing Start propagates to the caller. Creation and modification events
        /// both end in ComposeDCRom.
        /// </summary>
        private void RegisterCDRomAddedWatcher()
        {
            //create
            this._wCDRomCreateWatcher = new ManagementEventWatcher(scope, createCDRomQuery);
            this._wCDRomCreateWatcher.EventArrived += new EventArrivedEventHandler(WCDRomCreateWatcher_EventArrived);
            this._wCDRomCreateWatcher.Start();
        }

        private void RegisterCDRomRemovedWatcher()
        {
            this._wCDRomDeleteWatcher = new ManagementEventWatcher(scope, deleteCDRomQuery);
            this._wCDRomDeleteWatcher.EventArrived += new EventArrivedEventHandler(WCDRomDeleteWatcher_EventArrived);
            this._wCDRomDeleteWatcher.Start();
        }

        private void RegisterCDRomModifiedWatcher()
        {
            this._wCDRomModifyWatcher = new ManagementEventWatcher(scope, modifyCDRomQuery);
            this._wCDRomModifyWatcher.EventArrived += new EventArrivedEventHandler(WCDRomModifyWatcher_EventArrived);
            this._wCDRomModifyWatcher.Start();
        }

        private void WCDRomCreateWatcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            _log.Debug("system notify add CDRom");
            ComposeDCRom(e);
        }

        private void WCDRomModifyWatcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            _log.Debug("system notify CDRom modified");
            ComposeDCRom(e);
        }

        /// <summary>
        /// Rebuilds a drive object from the deleted instance and removes the listed drive with the
        /// same serial number and drive letter, ignoring case. The lookup runs outside lockerCDRom,
        /// but Remove inside the lock returns false if another thread removed it first, so the
        /// Removed event fires once. The event carries the object built from WMI, not the list
        /// entry.
        /// </summary>
        private void WCDRomDeleteWatcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            _log.Debug("system notify remove CDRom");

            using (var targetInstance = e.NewEvent["TargetInstance"] as ManagementBaseObject)
            {
                // A deleted instance that CreateCDRomDrive rejects, for example one that does not
                // support writing, was never listed and is ignored.
                ICDRomDrive deletedCDRomItem = CreateCDRomDrive(targetInstance);
                if (deletedCDRomItem == null)
                {
                    return;
                }

                var RemovedItems = this.CDRomDriveList.FirstOrDefault(item => string.Compare(item.SerialNumber, deletedCDRomItem.SerialNumber, true) == 0
                                        && string.Compare(item.Drive, deletedCDRomItem.Drive, true) == 0);
                if (RemovedItems != null)
                {
                    lock (lockerCDRom)
                    {
                        if (this.CDRomDriveList.Remove(RemovedItems))
                        {
                            OnCDRomDriveChanged?.Invoke(this, new CDRomDriveEventArgs
                            {
                                CDRomDrive = deletedCDRomItem,
                                EventOperation = EventOperation.Removed
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any physical volume removal is tried as a CD-ROM removal by its drive letter with no
        /// drive-type check; a letter not in CDRomDriveList changes nothing.
        /// </summary>
        private void DeviceNotifier_OnVolumeRemoved(object sender, NotifiedVolumeInfo e)
        {
            if (!e.IsPhysicalDeviceOrDrive)
            {
                this._log.Debug("NotifiedVolumeInfo:" + e.LogicalDrive + " is not a physical device or drive, ignore");
                return;
            }
            TryRemoveCDRom(e.LogicalDrive);
        }

        /// <summary>
        /// Only physical CD-ROM volumes are passed on, and their drive letter is used to query WMI
        /// for the matching Win32_CDROMDrive.
        /// </summary>
        private void DeviceNotifier_OnVolumeArrived(object sender, NotifiedVolumeInfo e)
        {
            if (!e.IsPhysicalDeviceOrDrive)
            {
                this._log.Debug("NotifiedVolumeInfo:" + e.LogicalDrive + " is not a physical device or drive, ignore");
                return;
            }
            if (e.DriveType != DriveType.CDRom)
            {
                return;
            }

            ComposeDCRom(e.LogicalDrive);
        }

        /// <summary>
        /// Removes the first drive with the given letter, ignoring case, and raises Removed with
        /// that list entry, using the same lookup then locked remove pattern as the WMI delete
        /// handler.
        /// </summary>
        private void TryRemoveCDRom(string drive)
        {
            var RemovedItems = this.CDRomDriveList.FirstOrDefault(item => string.Compare(item.Drive, drive, true) == 0);
            if (RemovedItems != null)
            {
                lock (lockerCDRom)
                {
                    if (CDRomDriveList.Remove(RemovedItems))
                    {
                        OnCDRomDriveChanged?.Invoke(this, new CDRomDriveEventArgs
                        {
                            CDRomDrive = RemovedItems,
                            EventOperation = EventOperation.Removed
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Queries Win32_CDROMDrive for the given drive letter, escaped by WQLHelper.EscapeContent,
        /// and lists each result CreateCDRomDrive accepts. Duplicates here are judged by serial
        /// number alone, so a drive already listed under any letter is not added again. Errors are
        /// logged at debug level.
        /// </summary>
        private void ComposeDCRom(string drive)
        {
            try
            {
                string queryString = "SELECT * FROM Win32_CDROMDrive WHERE Drive = '" + WQLHelper.EscapeContent(drive) + "'";
                using (var searcher = new ManagementObjectSearcher(queryString))
                {
                    foreach (var cdRomObject in searcher.Get())
                    {
                        ICDRomDrive newSkipItem = CreateCDRomDrive(cdRomObject);
                        if (newSkipItem != null)
                        {
                            lock (lockerCDRom)
                            {
                                if (!this.CDRomDriveList.Any(item => string.Compare(item.SerialNumber, newSkipItem.SerialNumber, true) == 0))
                                {
                                    this.CDRomDriveList.Add(newSkipItem);

                                    OnCDRomDriveChanged?.Invoke(this, new CDRomDriveEventArgs
                                    {
                                        CDRomDrive = newSkipItem,
                                        EventOperation = EventOperation.Added
                                    });
                                }
                                else
                                {
                                    this._log.Debug("CDRom item sn: " + newSkipItem.SerialNumber + " exists in the list, ignore");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this._log.Debug("ComposeDCRom by drive exception", ex);
            }
        }

        /// <summary>
        /// Handles both creation and modification events: the target instance is rebuilt and listed
        /// only if no entry has the same serial number and drive letter, ignoring case. Example: a
        /// modification event for a drive already listed with that serial and letter only writes a
        /// debug log line.
        /// </summary>
        private void ComposeDCRom(EventArrivedEventArgs e)
        {
            using (var targetInstance = e.NewEvent["TargetInstance"] as ManagementBaseObject)
            {
                ICDRomDrive newSkipItem = CreateCDRomDrive(targetInstance);
                if (newSkipItem == null)
                {
                    return;
                }

                lock (lockerCDRom)
                {
                    if (!this.CDRomDriveList.Any(item => string.Compare(item.SerialNumber, newSkipItem.SerialNumber, true) == 0
                                                      && string.Compare(item.Drive, newSkipItem.Drive, true) == 0
                                                      ))
                    {
                        this.CDRomDriveList.Add(newSkipItem);

                        OnCDRomDriveChanged?.Invoke(this, new CDRomDriveEventArgs
                        {
                            CDRomDrive = newSkipItem,
                            EventOperation = EventOperation.Added
                        });
                    }
                    else
                    {
                        this._log.Debug("CDRom item sn: " + newSkipItem.SerialNumber + " exists in the list, ignore");
                    }
                }
            }
        }

        /// <summary>
        /// Returns every Win32_CDROMDrive that CreateCDRomDrive accepts, in query order; the
        /// searcher and its result collection are both disposed before returning.
        /// </summary>
        private IList<ICDRomDrive> GetCDRomDrives()
        {
            IList<ICDRomDrive> cdRomDrives = new List<ICDRomDrive>();

            using (var cdRomSearcher =
                new ManagementObjectSearcher(CDRomWatcherQuery))
            using (var fetchedCDRomDrives = cdRomSearcher.Get())
            {
                foreach (var cdRomDrive in fetchedCDRomDrives)
                {
                    var newCdRomDrive = CreateCDRomDrive(cdRomDrive);

                    if (newCdRomDrive != null)
                        cdRomDrives.Add(newCdRomDrive);
                }
            }
            return cdRomDrives;
        }

        /// <summary>
        /// Returns null for drives that should not be listed: no PNPDeviceID or Id, not writable, a
        /// drive string other than one letter C to Z followed by a colon, or a VID that
        /// DeviceInfoHelper.IsAllowedToConnect rejects. Example: D: passes the pattern, while A: or
        /// D:\ do not.
        /// </summary>
        private ICDRomDrive CreateCDRomDrive(ManagementBaseObject mbo)
        {
            ICDRomDrive drive = CDRomDrive.Create(mbo);

            if (drive == null)
                return null;
            if (string.IsNullOrEmpty(drive.PNPDeviceID)
                || string.IsNullOrEmpty(drive.Id)
                || !drive.IsSupportsWriting)
            {
                return null;
            }

            if (!Regex.IsMatch(drive.Drive, "^[c-zC-Z]:$"))
            {
                return null;
            }

            // A throwaway DeviceInfo carries the PNP ID and serial to GetDeviceVidPidByDeviceID,
            // which fills its VID and PID; only those two values are copied to the drive.
            DeviceInfo dev = new DeviceInfo
            {
                PNPDeviceID = drive.PNPDeviceID,
                SerialNumber = drive.SerialNumber
            };

            DeviceInfoHelper.GetDeviceVidPidByDeviceID(dev);
            drive.PID = dev.PID;
            drive.VID = dev.VID;

            if (!DeviceInfoHelper.IsAllowedToConnect(drive))
            {
                // The VID is written in hexadecimal, so a VID of 4660 is logged as 0x1234.
                this._log.Error($"CreateCDRomDrive failed, because vid 0x{drive.VID:X} is not allowed to connected");
                return null;
            }

            return drive;
        }

        #endregion CD-ROM drive notify

        /// <summary>
        /// Concatenates, in list order, the partition info DeviceInfoHelper.GetDevicePartitionInfo
        /// returns for each disk's Model and DeviceID; a disk with null info adds nothing. Null or
        /// empty input returns null rather than an empty collection.
        /// </summary>
        internal ObservableCollection<IDevicePartitions> RefreshDevicePartitions(List<DasBasicPart> disk)
        {
            if (disk == null || disk.Count <= 0)
            {
                return null;
            }

            ObservableCollection<IDevicePartitions> partitions = new ObservableCollection<IDevicePartitions>();
            foreach (var item in disk)
            {
                ObservableCollection<IDevicePartitions> parts = DeviceInfoHelper.GetDevicePartitionInfo(item.Model, item.DeviceID);
                if (parts != null)
                {
                    foreach (var part in parts)
                    {
                        partitions.Add(part);
                    }
                }
            }
            return partitions;
        }
        

        /// <summary>
        /// Compares the third backslash-separated piece of two PNP IDs, cut at its first ampersand.
        /// When the device's piece is exactly 6 characters the card's piece need only start with
        /// it, case-sensitively; otherwise the two must be equal ignoring case. Example:
        /// A\B\ABCDEF&amp;0 and A\B\ABCDEF12&amp;1 give ABCDEF and ABCDEF12, a prefix match. IDs
        /// with fewer than three pieces, or empty pieces, give false.
        /// </summary>
        private bool ComparePnp(string devicePnp, string cardPnp)
        {
            _log.InfoFormat("devicePnp: " + devicePnp + ", cardPnp: " + cardPnp);
            if (string.IsNullOrEmpty(devicePnp) || string.IsNullOrEmpty(cardPnp))
            {
                return false;
            }

            try
            {
                string[] pnps = devicePnp.Split('\\');
                if (pnps == null || pnps.Count() < 3)
                {
                    return false;
                }

                string[] cardPnps = cardPnp.Split('\\');
                if (cardPnps == null || cardPnps.Count() < 3)
                {
                    return false;
                }

                string p1 = pnps[2];
                string p2 = cardPnps[2];
                string devicePnp2 = p1.Split('&')[0];
                string cardPnp2 = p2.Split('&')[0];

                if (string.IsNullOrEmpty(devicePnp2) || string.IsNullOrEmpty(cardPnp2))
                {
                    return false;
                }

                if (devicePnp2.Length == 6)
                {
                    return cardPnp2.StartsWith(devicePnp2);
                }
                else
                {
                    return string.Compare(cardPnp2, devicePnp2, true) == 0;
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("ComparePnp ex: " + ex.ToString());
            }

            return false;
        }
    }
}
