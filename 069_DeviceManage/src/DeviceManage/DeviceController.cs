/*
 * A single shared coordinator between the application and a DeviceManager. It owns the current
 * disk list, the CD-ROM list and a queue of recently arrived logical disks, and turns the
 * manager's events into OnDeviceChanged and LogicalDiskEventHandler notifications. Init must run
 * first, because most members act only once deviceManager is set. After Init, the scheduled task
 * and logical-disk, memory-card and USB changes all lead to RefreshDevice. RefreshDevice reloads
 * partitions and raises OnDeviceChanged only when the list differs from a deep-copied snapshot. A
 * finished detection pass replaces DasSummaryList wholesale and raises OnDeviceChanged with
 * DeviceType.All.
 */
using BackItUp.NLogger;
using DeviceManage.Helper;
using DeviceManage.Interface;
using DeviceManage.IntegratedModel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using Utilities.Common;
using Utilities.Service;

namespace DeviceManage
{
    public class DeviceController
    {
        /// <summary>
        /// Period in milliseconds (60 seconds) passed to the scheduler for the recurring refresh.
        /// </summary>
        private const int REFRESH_DEVICE_TIME_INTERVAL = 60000;

        private DeviceManager deviceManager;
        private ILog _log = LogManager.GetLogger("DeviceController");

        /// <summary>
        /// Set once the recurring refresh has been scheduled, so calling Init again does not
        /// schedule a second one.
        /// </summary>
        private bool bEventInit = false;

        public ObservableCollection<IDeviceInfo> DasSummaryList { get; set; }

        /// <summary>
        /// Deep-copied snapshot taken at the end of each RefreshDevice. It stays null until a
        /// refresh first gets past the empty-list exit.
        /// </summary>
        private List<IDeviceInfo> oldDeviceList { get; set; }
        /// <summary>
        /// Makes RefreshDevice skip a call that starts while another refresh has already set the
        /// flag.
        /// </summary>
        private bool _isRefreshing = false;

        /// <summary>
        /// The same token is handed to the scheduler and to every background refresh.
        /// RefreshDeviceActionAsync skips the refresh when cancellation has been requested on it.
        /// </summary>
        private CancellationToken refreshDeviceCancellationToken = new CancellationToken(false);

        public event EventHandler<DeviceChangedEventArgs> OnDeviceChanged;
        public event EventHandler<LogicalDiskEventArgs> LogicalDiskEventHandler;

        /// <summary>
        /// Stays null until Init gets a successful result from DeviceManager.Initial, and then
        /// holds the WMI flag that call reported.
        /// </summary>
        public bool? IsSuccessInitWMI { get; private set; }

        /// <summary>
        /// Get immutable das list
        /// </summary>
        public IReadOnlyList<IDeviceInfo> DasList
        {
            get
            {
                // Creates an empty list on demand, so callers get an empty snapshot instead of a
                // null reference. Because of the ToList copy, later changes to DasSummaryList do
                // not alter a list already returned.
                if (DasSummaryList == null)
                {
                    DasSummaryList = new ObservableCollection<IDeviceInfo>();
                }

                return DasSummaryList.ToList();
            }
        }

        /// <summary>
        /// Backed by Nested, so the single instance is built on the first access.
        /// </summary>
        public static DeviceController Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        #region CDROM
        /// <summary>
        /// ReplaceRange refills this collection in place from the manager's list, so bindings to
        /// this object stay attached across detections.
        /// </summary>
        public ObservableRangeCollection<ICDRomDrive> CDRomDriveList { get; set; } = new ObservableRangeCollection<ICDRomDrive>();
        #endregion

        /// <summary>
        /// For after LogicalDiskCreate/ Modification, querying current status by wmi is not real cur busy status
        /// Device Manage queue let upper apps know the exact status
        /// </summary>
        public ConcurrentQueue<LogicalDiskDevice> QueueOfLogicalDisk { get; private set; } = new ConcurrentQueue<LogicalDiskDevice>();

        /// <summary>
        /// Private, so the instance held by Nested is the only one.
        /// </summary>
        private DeviceController()
        {

        }

        /// <summary>
        /// During initialization, sync get device list, when get device list completed, raise event: OnDeviceChanged 
        /// </summary>
        /// <returns></returns>

        public bool Init()
        {
            _log.Info("DeviceManagement Start to Init");

            // Each call creates a new manager and an empty DasSummaryList, replacing the previous
            // ones.
            this.deviceManager = new DeviceManager();

            this.DasSummaryList = new ObservableCollection<IDeviceInfo>();

            bool isSuccessInitWMI;

            // On failure Init returns false before any handler is attached or the timer is
            // scheduled, and IsSuccessInitWMI keeps its previous value.
            if (!this.deviceManager.Initial(out isSuccessInitWMI, new BaseDeviceFilter()))
            {
                return false;
            }

            this.IsSuccessInitWMI = isSuccessInitWMI;

            _log.Info("DeviceManagement Start to Init->deviceManager.Initial()");


            // Handlers are attached only after Initial succeeds. The memory-card and USB handlers
            // ignore their arguments and just start a full background refresh.
            this.deviceManager.DetectDeviceCompleted += new EventHandler(deviceManager_DetectDeviceCompleted);

            this.deviceManager.LocalDiskChanged += new EventHandler<LogicalDiskEventArrivedEventArgs>(deviceManager_LogicalDiskChanged);
            
            this.deviceManager.OnCDRomDriveChanged += DeviceManager_OnCDRomDriveChanged;
            this.deviceManager.OnMemoryCardChanged += (sender, e) => RefreshDeviceActionAsync(refreshDeviceCancellationToken);
            this.deviceManager.OnUsbDeviceChanged += (added, device, usbDevice) => RefreshDeviceActionAsync(refreshDeviceCancellationToken);

            if (!bEventInit)
            {
                // Registers RefreshDeviceActionAsync under a new Guid, passing 0 and the 60-second
                // interval as the timing arguments.
                Utilities.Service.SchedulerService.Instance.ScheduleTask(0, REFRESH_DEVICE_TIME_INTERVAL, new KeyValuePair<Guid, Action<CancellationToken>>(Guid.NewGuid(),
                                                                      new Action<CancellationToken>(RefreshDeviceActionAsync)),
                                                                      refreshDeviceCancellationToken);
                bEventInit = true;
            }

            _log.Info("DeviceManagement Finish to Init");

            return true;
        }

        /// <summary>
        /// Detaches the detection, logical-disk and CD-ROM handlers, then disposes the manager.
        /// </summary>
        public void UnInit()
        {
            _log.Info("UnInit start");
            if (deviceManager != null)
            {
                this.deviceManager.DetectDeviceCompleted -= new EventHandler(deviceManager_DetectDeviceCompleted);
                this.deviceManager.LocalDiskChanged -= new EventHandler<LogicalDiskEventArrivedEventArgs>(deviceManager_LogicalDiskChanged);
                this.deviceManager.OnCDRomDriveChanged -= new EventHandler<CDRomDriveEventArgs>(DeviceManager_OnCDRomDriveChanged);
                this.deviceManager.Dispose();
            }
            _log.Info("UnInit end");
        }

        /// <summary>
        /// Register some watchers we need, attention: must combine with UnRegisterDeviceNotifier together
        /// </summary>
        /// <param name="deviceNotifier"></param>
        ///
        public void RegisterDeviceNotifier(IDeviceNotifier deviceNotifier)
        {
            // Does nothing when Init has not yet created a manager.
            if (this.deviceManager != null)
            {
                this.deviceManager.RegisterDeviceNotifier(deviceNotifier);
            }
        }

        public void UnRegisterDeviceNotifier(IDeviceNotifier deviceNotifier)
        {
            if (this.deviceManager != null)
            {
                this.deviceManager.UnRegisterDeviceNotifier(deviceNotifier);
            }
        }
        /// <summary>
        /// Start async detect device.
        /// after get device list compeleted, OnDeviceChanged will be raised
        /// </summary>
        /// <param name="forceRefresh">force refresh with cache disable, in part detect, should not use cache</param>
        public void StartDetect(bool forceRefresh = true)
        {
            // Skipped when there is no manager; otherwise completion comes back through
            // deviceManager_DetectDeviceCompleted.
            if (this.deviceManager != null)
            {
                this.deviceManager.StartDetectAsync(forceRefresh);
            }
        }

        /// <summary>
        /// An async void method: the refresh runs on a thread-pool task, and the caller, whether
        /// the scheduler or an event handler, gets control back at once. The token is checked only
        /// before the refresh starts.
        /// </summary>
        private async void RefreshDeviceActionAsync(CancellationToken cancellationToken)
        {
            await Task.Factory.StartNew(() =>
            {
                if (cancellationToken.IsCancellationRequested) return;

                _log.Info("RefreshDevice when time interval arrived");
                RefreshDevice();
            });
        }

        /// <summary>
        /// Refresh das list Synchronously
        /// </summary>
        public void RefreshDevice()
        {
            // A call that arrives while another refresh is running returns at once, without
            // refreshing or raising events.
            if (_isRefreshing)
            {
                _log.Info("RefreshDevice is running");
                return;
            }

            _isRefreshing = true;

            _log.Info("RefreshDevice");

            try
            {
                var deviceList = this.DasList;
                // With no devices, the snapshot and the last refresh time are left unchanged and
                // no event is raised.
                if (deviceList == null || deviceList.Count <= 0)
                {
                    _isRefreshing = false;
                    return;
                }

                foreach (var device in deviceList)
                {
                    // Memory cards in slots are refreshed first, then the device's own partitions.
                    // Each replaces the contents of its Partitions collection in place.
                    if (device.IsExistSlots)
                    {
                        var memCardList = device.MemoryCards;
                        if (memCardList != null && memCardList.Count > 0)
                        {
                            foreach (var memCard in memCardList)
                            {
                                // A null result means the manager found no partitions, so the
                                // card's list is emptied.
                                var memCardPartitions = this.RefreshDevicePartitions(memCard);
                                if (memCardPartitions != null)
                                {
                                    memCard.Partitions.Clear();
                                    foreach (var partition in memCardPartitions)
                                    {
                                        memCard.Partitions.Add(partition);
                                    }
                                }
                                else
                                {
                                    memCard.Partitions.Clear();
                                }
                            }
                        }
                    }

                    var devicePartitions = this.RefreshDevicePartitions(device);
                    if (devicePartitions != null)
                    {
                        device.Partitions.Clear();
                        foreach (var partition in devicePartitions)
                        {
                            device.Partitions.Add(partition);
                        }
                    }
                    else
                    {
                        //In this case, Partition may be xbox format, we could not get partition info yet
                        device.Partitions.Clear();
                        _log.Info("no partitions, check is this device xbox format.");
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here stops the partition pass part-way, but the comparison below
                // still runs.
                _log.ErrorFormat("RefresheDevice: {0}", ex.ToString());
            }

            var isAnythingChanged = false;
            try
            {
                // Lists of different length count as a change. With equal lengths, each current
                // device is looked up in the snapshot by SerialNumber, and the first one that is
                // missing or fails IsSame ends the loop. For example, old serials [A, B] and new
                // serials [A, C] report a change, because C is not found.
                if (oldDeviceList.IsSameLenght(DasList))
                {
                    _log.InfoFormat("oldDeviceList.IsSameLenght as DasList");
                    foreach (var item in this.DasList)
                    {
                        if (item == null)
                        {
                            continue;
                        }

                        var old = oldDeviceList.FirstOrDefault(x => x.SerialNumber == item.SerialNumber);
                        if (old == null)
                        {
                            _log.InfoFormat("Can't find sn:" + item?.SerialNumber + " in the old device list.");
                            isAnythingChanged = true;
                            break;
                        }
                        else if (!item.IsSame(old))
                        {
                            _log.InfoFormat("Some of properties of the new device are not same as the old device, sn: "+ item?.SerialNumber);
                            isAnythingChanged = true;
                            break;
                        }
                    }
                }
                else
                {
                    isAnythingChanged = true;
                }
            }
            catch (Exception lex)
            {
                // Any failure while comparing is treated as a change.
                _log.Error(string.Format("fail to compare:{0}", lex));
                isAnythingChanged = true;
            }

            _log.Info(string.Format("isAnythingChanged:{0}", isAnythingChanged));

            if (isAnythingChanged)
            {
                //DeviceChanged event is only used by BOA , that's why it will only raised when something changed
                _log.Info("Send OnDeviceChanged->DeviceDefine.DeviceType.DiskDrive");
                this.OnDeviceChanged?.Invoke(this, new DeviceChangedEventArgs() { DeviceType = Helper.DeviceType.DiskDrive });
            }
            // DasList hands back the same device objects whose Partitions were just changed in
            // place, so the snapshot is deep-copied through JSON. A shallow copy would make the
            // next comparison check each device against itself.
            this.oldDeviceList = this.DasList.ToList().DeepCopyViaJson();
            _lastRefreshTime = DateTime.Now;

            _isRefreshing = false;
        }

        /// <summary>
        /// Returns null when the manager reports no partitions. Otherwise it returns the manager's
        /// list after adjusting each entry: IsWritable is set to the opposite of IsReadOnlySet, and
        /// a Normal partition that is not writable becomes Failed. For example, IsReadOnlySet true
        /// with status Normal ends as IsWritable false and Status Failed.
        /// </summary>
        private ObservableCollection<IDevicePartitions> RefreshDevicePartitions(IDeviceInfo device)
        {
            _log.Info("RefreshDasPartitions:" + device.Model);
            var newPartList = this.deviceManager.RefreshDevicePartitions(device.DiskParts);
            
            if (newPartList == null || newPartList.Count <= 0)
            {
                return null;
            }

            var isWriteable = false;
            for (int i = 0; newPartList != null && i < newPartList.Count; i++)
            {
                var temp = newPartList[i];
                var status = temp.Status;
                if (temp.IsReadOnlySet)
                {
                    temp.IsWritable = false;
                }
                else
                {
                    temp.IsWritable = true;
                }

                //Some of Device OS Path is missing, we can't determine is it writable, in this case switch bad OS Path to Failed, let user know support again.
                if (status == VolumeStatus.Normal && !temp.IsWritable)
                {
                    temp.Status = VolumeStatus.Failed;
                }

                if (!isWriteable && !temp.IsReadOnlySet && temp.IsWritable &&
                    temp.Status != VolumeStatus.Unreadable &&
                    temp.Status != VolumeStatus.Readonly &&
                    temp.Status != VolumeStatus.NoFormat)
                {
                    status = temp.Status;
                }
            }
            return newPartList;
        }

        /// <summary>
        /// when system awake from standby, stream deviceManager to refresh das list
        /// </summary>
        public void RefreshDeviceList()
        {
            _log.Info("RefreshDasList after system awake");
            // Calls the manager directly, so Init must have run first.
            deviceManager.RefreshDeviceList();
        }

        private void deviceManager_DetectDeviceCompleted(object sender, EventArgs e)
        {
            _log.Info("deviceManager_GetDasListCompleted");
            // Locks the list object that is about to be replaced while the handler is moved and
            // the field is reassigned.
            lock (this.DasSummaryList)
            {
                if (this.DasSummaryList != null)
                {
                    // Removing the handler from the old list means later changes to the discarded
                    // list no longer raise OnDeviceChanged.
                    this.DasSummaryList.CollectionChanged -= this.DasSummaryList_CollectionChanged;
                    _log.Info("DasSummaryList.CollectionChanged -= DasSummaryList_CollectionChanged");
                }
                // DasSummaryList now refers to the manager's own collection, so changes the
                // manager makes to it are seen here without copying.
                this.DasSummaryList = deviceManager.DeviceList;
            }

            CDRomDriveList.ReplaceRange(deviceManager.CDRomDriveList);

            // Attached only after the replacement; from then on, each change to the new list
            // raises OnDeviceChanged with DiskDrive.
            this.DasSummaryList.CollectionChanged += this.DasSummaryList_CollectionChanged;

            this.OnDeviceChanged?.Invoke(this, new DeviceChangedEventArgs() { DeviceType = Helper.DeviceType.All });

            _log.Info("deviceManager_GetDasListCompleted  detectFinished ");
        }

        private void DasSummaryList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _log.Info("DasSummaryList_CollectionChanged  arrived ");
            this.OnDeviceChanged?.Invoke(this, new DeviceChangedEventArgs() { DeviceType = Helper.DeviceType.DiskDrive });
        }

        /// <summary>
        /// Serialises the CD-ROM list replacement together with its event, so two change
        /// notifications cannot interleave their ReplaceRange calls.
        /// </summary>
        private object cdRomDriveListLocker = new object();

        private void DeviceManager_OnCDRomDriveChanged(object sender, CDRomDriveEventArgs e)
        {
            _log.Info("DeviceManager_OnCDRomDriveChanged start");

            lock (cdRomDriveListLocker)
            {
                CDRomDriveList.ReplaceRange(deviceManager.CDRomDriveList);
                OnDeviceChanged?.Invoke(this, new DeviceChangedEventArgs { DeviceType = Helper.DeviceType.CDRom });
            }

            _log.Info("DeviceManager_OnCDRomDriveChanged end");
        }

        /// <summary>
        /// The logical-disk queue and LogicalDiskEventHandler are updated first, then a full
        /// refresh is started in the background.
        /// </summary>
        private void deviceManager_LogicalDiskChanged(object sender, LogicalDiskEventArrivedEventArgs e)
        {
            NotifyLogicalDiskChanged(e);

            RefreshDeviceActionAsync(refreshDeviceCancellationToken);
        }

        /// <summary>
        /// Set at the end of each refresh that gets past the empty-list check.
        /// </summary>
        private DateTime _lastRefreshTime = DateTime.Now;

        private void NotifyLogicalDiskChanged(LogicalDiskEventArrivedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // Only Connected and Disconnected are handled; any other event type is ignored.
            switch (e.DeviceEventType)
            {
                case DeviceEventType.Connected:
                    DealLogicalDiskArrivedEvent(e.EventArrivedEventArgs);
                    break;
                case DeviceEventType.Disconnected:
                    DealLogicalDiskRemovedEvent(e.EventArrivedEventArgs);
                    break;
                default:
                    break;
            }
        }

        private void DealLogicalDiskArrivedEvent(EventArrivedEventArgs e)
        {
            // TargetInstance is the logical disk instance carried by the WMI event. Events without
            // one, or where LogicalDiskDevice.Create returns null, are ignored.
            using (ManagementBaseObject mo = e.NewEvent["TargetInstance"] as ManagementBaseObject)
            {
                if (mo != null)
                {
                    var logicalDisk = LogicalDiskDevice.Create(mo);
                    if (logicalDisk != null)
                    {
                        LogHelper.UILogger.Debug(string.Format("WLogicalDiskCreateWatcher_EventArrived: {0}", logicalDisk));
                        // Matched by volume serial number ignoring case; a new disk is queued only
                        // when none with the same serial is queued yet.
                        LogicalDiskDevice existDevice = QueueOfLogicalDisk.FirstOrDefault(item => string.Compare(logicalDisk.VolumeSerialNumber, item.VolumeSerialNumber, true) == 0);

                        if (existDevice == null)
                        {
                            QueueOfLogicalDisk.Enqueue(logicalDisk);
                        }

                        // Subscribers are notified even when a disk with the same serial was
                        // already queued.
                        LogicalDiskEventHandler?.Invoke(this, new LogicalDiskEventArgs { Type = DeviceEventType.Connected, LogicalDiskDevice = logicalDisk });
                    }
                }
            }
        }

        private void DealLogicalDiskRemovedEvent(EventArrivedEventArgs e)
        {
            using (ManagementBaseObject mo = e.NewEvent["TargetInstance"] as ManagementBaseObject)
            {
                if (mo != null)
                {
                    var tempLogicalDisk = LogicalDiskDevice.Create(mo);
                    if (tempLogicalDisk != null)
                    {
                        LogHelper.UILogger.Debug(string.Format("WLogicalDiskDeleteWatcher_EventArrived: {0}", tempLogicalDisk));
                        // Finds the disk in the queue using the same case-insensitive volume
                        // serial match as on arrival.
                        LogicalDiskDevice existDevice = QueueOfLogicalDisk.FirstOrDefault(item => string.Compare(tempLogicalDisk.VolumeSerialNumber, item.VolumeSerialNumber, true) == 0);
                        if (existDevice != null)
                        {
                            // When a match exists, TryDequeue takes one entry from the head of the
                            // queue and writes that entry into existDevice, or null if it fails.
                            if (!QueueOfLogicalDisk.TryDequeue(out existDevice))
                            {
                                LogHelper.UILogger.Debug(string.Format("TryDequeue LogicalDisk failed, {0}", existDevice));
                            }
                        }

                        // The event carries existDevice when it is set, and otherwise the disk
                        // built from this event.
                        LogicalDiskEventHandler?.Invoke(this, new LogicalDiskEventArgs { Type = DeviceEventType.Disconnected, LogicalDiskDevice = existDevice ?? tempLogicalDisk });
                    }
                }
            }
        }

        /// <summary>
        /// The explicit static constructor makes the runtime initialise instance only when Nested
        /// is first accessed, which happens through the first Instance call. Type initialisation
        /// runs once, so only one controller is created.
        /// </summary>
        private class Nested
        {
            static Nested()
            {
            }

            internal static readonly DeviceController instance = new DeviceController();
        }
    }
}
