/*
 * Lists network backup targets for the user to pick: mapped Windows network drives plus NAS
 * devices found over UPnP, gathered into the bindable NASDevices collection. A click runs one of
 * two discovery paths chosen by useNewUPnPSeacher. SearchEx starts UPnPSearcher and fills the list
 * on a worker thread. Search drives the older UPnPScanner and receives devices through its events.
 * Both paths reach LoadNetworkDrivesInfo, which clears the list after waiting on upnpEvent, so
 * that event must be signaled before drives load; picking an entry sets CurrentDevice, which
 * publishes a BackupTargetSelectedEvent through the Prism event aggregator.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Alphaleonis.Win32.Filesystem;
using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Helper;
using BackItUp.Infrastructure.Models;
using BackItUp.Infrastructure.UPnP;
using BackItUp.NLogger;
using BackItUp.Theme;
using BIUCore.Models;
using DriveInfo = Alphaleonis.Win32.Filesystem.DriveInfo;
using DriveType = System.IO.DriveType;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using Utilities.Common; 

namespace BackItUp.Modules.Backup.Controls.TargetControls
{
    /// <summary>

    /// Interaction logic for NASTargetUserControl.xaml

    /// </summary>

    public partial class NASTargetUserControl : UserControl, INotifyPropertyChanged
    {
        #region Private member

        /// <summary>
        /// Minimum seconds between two SearchEx fetches while the list is non-empty; at zero, the
        /// elapsed-time test in SearchEx can only hold if the clock moves backwards, so in practice
        /// the IsInProcess check is what turns repeat requests away.
        /// </summary>
        private const uint INTERVAL_TIME_SECOND = 0;

        /// <summary>
        /// Guards the dispatcher access check in RunOnUIThread; it is separate from the lock(this)
        /// used around IsInProcess and latestFetchTime.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// True between the Loaded and Unloaded commands; FetchNetworkDisks stops walking
        /// discovered devices once it turns false.
        /// </summary>
        private bool isLoaded;

        /// <summary>
        /// Stamped when a FetchNetworkDisks run ends; SearchEx compares it with now to throttle
        /// repeat fetches, and MinValue makes the first comparison pass.
        /// </summary>
        private DateTime latestFetchTime = DateTime.MinValue;

        /// <summary>
        /// Selects the discovery path: true uses UPnPSearcher through SearchEx, false uses
        /// UPnPScanner events through Search.
        /// </summary>
        private bool useNewUPnPSeacher = true;

        private ObservableCollection<BackupTargetDeviceInfo> nasDevices =
            new ObservableCollection<BackupTargetDeviceInfo>();

        private BackupTargetDeviceInfo currentDevice;

        /// <summary>
        /// Starts unsignaled. LoadNetworkDrivesInfo blocks on it; FetchNetworkDisks and the
        /// scan-finish handler set it, and StartUPnPScanning resets it before a new scan.
        /// </summary>
        private ManualResetEvent upnpEvent = new ManualResetEvent(false);

        private bool isInProcess;

        private bool isOpen;

        #endregion

        #region public member

        /// <summary>
        /// Dependency property so XAML can bind or style on the target kind; the constructor sets
        /// it to NAS.
        /// </summary>
        public static readonly DependencyProperty TargetTypeProperty = DependencyProperty.Register(
            "TargetType",
            typeof(JobTarget),
            typeof(NASTargetUserControl));

        #endregion public member

        #region Properties



        private IEventAggregator EventAggregator { get; set; }



        /// <summary>
        /// Plain auto-properties, unlike the properties below: changing them raises no
        /// PropertyChanged.
        /// </summary>
        public bool IsLicenseLimited { get; set; }



        public bool NeedToPurchaseUpgrade { get; set; }



        public JobTarget TargetType
        {
            get => (JobTarget)GetValue(TargetTypeProperty);

            set => SetValue(TargetTypeProperty, value);
        }



        public BackupTargetDeviceInfo CurrentDevice
        {
            get => currentDevice;

            set
            {
                // Only a real change notifies and publishes, so reselecting the same device sends
                // no second BackupTargetSelectedEvent.
                if (currentDevice != value)
                {
                    currentDevice = value;
                    OnPropertyChanged("CurrentDevice");

                    // The aggregator is resolved in the constructor; when it is null the selection
                    // is still stored and notified but not published.
                    if (EventAggregator != null)
                    {
                        var eventArgs = new BackupTargetSelectedEventArgs
                        {
                            JobTarget = JobTarget.NAS,
                            BackupTargetDeviceInfo = currentDevice
                        };
                        EventAggregator.GetEvent<BackupTargetSelectedEvent>().Publish(eventArgs);
                    }
                }
            }
        }



        /// <summary>

        /// Gets or sets the NAS devices.

        /// </summary>

        /// <value>

        /// The NAS devices.

        /// </value>

        public ObservableCollection<BackupTargetDeviceInfo> NASDevices
        {
            get { return nasDevices; }

            set
            {
                // Replacing the collection notifies bindings; the Add and Clear calls elsewhere go
                // through this property, so they act on whichever collection is current.
                nasDevices = value;
                OnPropertyChanged("NASDevices");
            }
        }



        public bool IsInProcess
        {
            get => isInProcess;

            set
            {
                isInProcess = value;
                OnPropertyChanged("IsInProcess");
            }
        }



        public bool IsOpen
        {
            get => isOpen;
            set
            {
                isOpen = value;
                OnPropertyChanged("IsOpen");
            }
        }



        public ICommand ClickCommand { get; private set; }



        public ICommand DeviceSelectedCommand { get; private set; }



        public ICommand LoadedCommand { get; private set; }



        public ICommand UnloadedCommand { get; private set; }

        #endregion Properties

        public NASTargetUserControl()
        {
            // The commands are bound from XAML, and DataContext is set to the control itself so
            // those bindings and the list properties resolve here.
            InitializeComponent();
            // EVENT AGGREGATION
            EventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            // INIT COMMANDS
            LoadedCommand = new DelegateCommand(OnLoaded);
            UnloadedCommand = new DelegateCommand(OnUnloaded);
            ClickCommand = new DelegateCommand(OnClick);
            DeviceSelectedCommand = new DelegateCommand<BackupTargetDeviceInfo>(OnDeviceSelected);

            // set initial target type

            TargetType = JobTarget.NAS;

            // INIT DATA CONTEXT

            DataContext = this;
        }

        #region Event Handler

        /// <summary>

        /// Called when [loaded].

        /// </summary>

        private void OnLoaded()
        {
            // Only the older UPnPScanner reports through events, so handlers are attached just for
            // that path; UPnPSearcher results are read from its DeviceDictionary instead.
            if (!useNewUPnPSeacher)
            {
                // UPnP EVENTS
                UPnPScanner.Instance.UPnPDeviceFound += upnpScanner_UPnPDeviceFound;
                UPnPScanner.Instance.UPnPScanFinish += upnpScanner_UPnPScanFinish;
            }

            isLoaded = true;
        }



        /// <summary>

        /// Called when [unloaded].

        /// </summary>

        private void OnUnloaded()
        {
            if (!useNewUPnPSeacher)
            {
                UPnPScanner.Instance.UPnPDeviceFound -= upnpScanner_UPnPDeviceFound;
                // Detaching mirrors OnLoaded so the singleton scanner's events no longer hold
                // delegates into this control after it unloads.
                UPnPScanner.Instance.UPnPScanFinish -= upnpScanner_UPnPScanFinish;
            }

            isLoaded = false;
        }



        /// <summary>

        /// Run on this thread

        /// </summary>

        /// <param name="action">The action.</param>

        protected void RunOnUIThread(Action action)
        {
            // Without an application there is no dispatcher, so the action is dropped without
            // running.
            if (action == null || Application.Current == null)
            {
                return;
            }

            try
            {
                var dispatcher = Application.Current.Dispatcher;
                var lockTaken = false;
                lock (syncRoot)
                {
                    // CheckAccess is true when the caller is already on the dispatcher's thread;
                    // then the action runs inline, otherwise Invoke runs it there and blocks until
                    // it finishes, so callers see the change right afterward.
                    lockTaken = dispatcher.CheckAccess();
                }

                if (lockTaken)
                {
                    action();
                }
                else
                {
                    dispatcher.Invoke(
                        action);
                }
            }
            catch (Exception ex)
            {
                // Failures, including ones thrown by the action itself, are logged at debug level
                // and not rethrown.
                LogHelper.UILogger.Debug(string.Format("RunOnUIThread error:{0}", ex.Message));
            }
        }



        /// <summary>

        /// Handles the DeviceSelected event of the NASTargetUserControl control.

        /// </summary>

        /// <param name="deviceInfo">The device info.</param>

        private void OnDeviceSelected(BackupTargetDeviceInfo deviceInfo)
        {
            // A null parameter is ignored, keeping the previous CurrentDevice.
            if (deviceInfo == null)
            {
                return;
            }

            // Setting CurrentDevice publishes the selection; IsOpen is then cleared, undoing the
            // true set when a search began.
            CurrentDevice = deviceInfo;
            IsOpen = false;
        }

        #endregion Event Handler
        #region private member

        /// <summary>

        /// Handles the click command of the target button.

        /// </summary>

        private void OnClick()
        {
            if (useNewUPnPSeacher)
            {
                SearchEx();
            }
            else
            {
                Search();
            }
        }



        private void Search()
        {
            // Order for the older path: stop any running scan, reload mapped drives, then start a
            // new scan whose results arrive through upnpScanner_UPnPDeviceFound.
            // LoadNetworkDrivesInfo waits on upnpEvent first, so it proceeds only once that event
            // is signaled.
            StopUPnPScanning();
            LoadNetworkDrivesInfo();
            StartUPnPScanning();

            IsOpen = true;
        }



        private async void SearchEx()
        {
            // IsOpen is set before the guards, so the list opens even when the request is ignored
            // and shows the existing entries.
            IsOpen = true;

            // Locks on the control, the same lock FetchNetworkDisks takes when it sets IsInProcess
            // and latestFetchTime.
            lock (this)
            {
                if (IsInProcess)
                {
                    LogHelper.UILogger.Debug("FetchNetworkDisks is running, ignore this request");
                    return;
                }

                // The throttle applies only when entries already exist; with an empty list a fetch
                // goes ahead. When both guards pass, a UPnP search is started without being
                // awaited, and FetchNetworkDisks then reads whatever UPnPSearcher holds at that
                // moment.
                if ((DateTime.Now - latestFetchTime).TotalSeconds < INTERVAL_TIME_SECOND && NASDevices.Count > 0)
                {
                    LogHelper.UILogger.Debug("FetchNetworkDisks interval time is less than 5s, ignore this request");
                    return;
                }
            }

            // start searching
            UPnPSearcher.Instance.BeginSearchAsync();
            // loading network information
            await FetchNetworkDisks();
        }



        /// <summary>
        /// Shared defaults for a UPnP entry: network type, enabled, standard icons and empty
        /// free-space text; callers fill in Text and RootDirectory.
        /// </summary>
        private BackupTargetDeviceInfo CreateTargetTemplate()
        {
            return new BackupTargetDeviceInfo
            {
                Type = DriveType.Network,
                IsEnabled = true,
                ImagePath = (string)ResourceProvider.LoadResource("IMG_Path_SmallimageNetWorksNormal"),
                HoverImagePath = (string)ResourceProvider.LoadResource("IMG_Path_SmallimageNetWorksSelected"),
                FreeSpace = string.Empty,
                OSImage = (string)ResourceProvider.LoadResource("IMG_Path_Warning")
            };
        }



        private async Task FetchNetworkDisks()
        {
            // The whole fetch runs on a thread-pool thread; every list change goes through
            // RunOnUIThread, which blocks until the UI thread has applied it.
            await Task.Run(() =>
            {
                lock (this)
                {
                    IsInProcess = true;
                }

                // Signals upnpEvent first so the WaitOne inside LoadNetworkDrivesInfo does not
                // block this worker.
                upnpEvent.Set();

                // fetch local network drives

                LoadNetworkDrivesInfo();

                // Mapped drives are already in the list at this point, since LoadNetworkDrivesInfo
                // cleared it and added them; UPnP entries are appended after them.
                foreach (var device in UPnPSearcher.Instance.DeviceDictionary.Values)
                {
                    if (!isLoaded)
                    {
                        break;
                    }

                    if (device.SharedPathList.Count > 0)
                    {
                        // there has shared folders
                        foreach (var sharedPath in device.SharedPathList)
                        {
                            // The postfix is the share part after the device's base path:
                            // AccessablePath \\nas and shared path \\nas\Public give "Public", so
                            // the text reads "Name(ip - Public)".
                            var postfix = sharedPath.Replace(device.AccessablePath, string.Empty).TrimStart('\\');

                            RunOnUIThread(() =>
                            {
                                var deviceInfo = CreateTargetTemplate();
                                deviceInfo.Text = device.FriendlyName + "(" + device.IP + " - " + postfix + ")";
                                deviceInfo.RootDirectory = sharedPath;
                                NASDevices.Add(deviceInfo);
                            });
                        }
                    }
                    else
                    {
                        // A device with no listed shares gets a single entry pointing at its base
                        // path.
                        RunOnUIThread(() =>
                        {
                            var deviceInfo = CreateTargetTemplate();
                            deviceInfo.Text = device.FriendlyName + "(" + device.IP + ")";
                            deviceInfo.RootDirectory = device.AccessablePath;
                            NASDevices.Add(deviceInfo);
                        });
                    }
                }

                // Counted after every synchronous add, so the placeholder appears only when
                // neither mapped drives nor UPnP devices produced an entry.
                if (NASDevices.Count == 0)
                {
                    // No devices found
                    ShowNoNetworkConnected();
                }

                // IsInProcess is cleared and the fetch time stamped together under the lock, so
                // SearchEx sees both updated at once.
                lock (this)
                {
                    IsInProcess = false;
                    latestFetchTime = DateTime.Now;
                }
            });
        }

        #endregion private member

        #region UPnP

        /// <summary>
        /// Stop upnp scanning 
        /// </summary>
        private void StopUPnPScanning()
        {
            UPnPScanner.Instance.StopUPnPScanning();
        }



        /// <summary>

        /// Start the upnp scanning.

        /// </summary>

        private void StartUPnPScanning()
        {
            // Resetting here makes a following LoadNetworkDrivesInfo wait until
            // upnpScanner_UPnPScanFinish sets the event again; IsInProcess stays true until that
            // handler runs.
            upnpEvent.Reset();
            UPnPScanner.Instance.StartUPnPScanning();
            IsInProcess = true;
        }



        /// <summary>

        /// Handles the UPnPScanFinish event of the upnpScanner control.

        /// </summary>

        private void upnpScanner_UPnPScanFinish()
        {
            // The placeholder is added through a synchronous Background-priority Invoke, and only
            // after it is in place is upnpEvent released.
            IsInProcess = false;
            if (NASDevices.Count == 0)
            {
                // No devices found
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                    { ShowNoNetworkConnected(); }));
            }

            upnpEvent.Set();
        }



        /// <summary>

        /// Handles the UPnPDeviceFound event of the upnpScanner control.

        /// </summary>

        /// <param name="nDeviceCount">The n device count.</param>

        private void upnpScanner_UPnPDeviceFound(int nDeviceCount)
        {
            LogHelper.UILogger.Debug("upnpScanner_UPnPDeviceFound");
            var deviceCollection = UPnPScanner.Instance.CollectionUPnPDevices;
            // The scanner reports how many devices were appended, so only the last nDeviceCount
            // entries are new: with 5 in the collection and nDeviceCount 2, i runs over 3 and 4.
            // If nDeviceCount exceeds the count, i starts negative and nothing is added.
            for (var i = deviceCollection.Count - nDeviceCount; i >= 0 && i < deviceCollection.Count; i++)
            {
                var displayName = deviceCollection[i].ShareName;

                var strPath = deviceCollection[i].Path;
                // Falls back to the IP when no machine name is known; when both are empty the
                // share name is shown alone.
                var machineName = string.IsNullOrEmpty(deviceCollection[i].MachineName)
                                      ? deviceCollection[i].Ip
                                      : deviceCollection[i].MachineName;

                if (!string.IsNullOrEmpty(machineName))
                {
                    displayName += " (\\\\" + machineName + ")";
                }

                LogHelper.UILogger.DebugFormat("displayName={0}", displayName);

                // BeginInvoke queues the add without waiting, so entries may appear after this
                // handler returns; displayName and strPath are locals of each iteration, so each
                // queued action keeps its own values.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        NASDevices.Add(
                            new BackupTargetDeviceInfo
                            {
                                Text = displayName,
                                RootDirectory = strPath,
                                Type = DriveType.Network,
                                IsEnabled = true,
                                ImagePath = (string)ResourceProvider.LoadResource("IMG_Path_SmallimageNetWorksNormal"),
                                HoverImagePath = (string)ResourceProvider.LoadResource("IMG_Path_SmallimageNetWorksSelected"),
                                OSImage = (string)ResourceProvider.LoadResource("IMG_Path_Warning")
                            });
                    }));
            }
        }

        #endregion UPnP

        /// <summary>

        /// Shows the no network connected.

        /// </summary>

        private void ShowNoNetworkConnected()
        {
            try
            {
                BackupTargetDeviceInfo info = null;
                var displayName = ResourceProvider.LoadString(("IDS_NO_CONNECTED_NETWORK"));
                var strFreeSpace = string.Empty;
                var strDriveFormat = string.Empty;
                long nTotalBytes = 0;
                long nTotalFreeBytes = 0;

                // A disabled placeholder with no root directory and zero sizes, shown when a
                // search finds nothing.
                info = new BackupTargetDeviceInfo
                {
                    Text = displayName,
                    RootDirectory = string.Empty,
                    Type = DriveType.Network,
                    IsEnabled = false,
                    DriveFormat = strDriveFormat,
                    TotalFreeSpace = nTotalFreeBytes,
                    TotalSize = nTotalBytes,
                    VolumeLabel = string.Empty,
                    FreeSpace = strFreeSpace,
                    ImagePath = (string)ResourceProvider.LoadResource("IMG_Path_SmallimageNetWorksNormal"),
                    HoverImagePath = (string)ResourceProvider.LoadResource("IMG_Path_SmallimageNetWorksSelected"),
                    OSImage = (string)ResourceProvider.LoadResource("IMG_Path_Warning")
                };

                // Added through RunOnUIThread because FetchNetworkDisks calls this from a worker
                // thread.
                RunOnUIThread(
                    () => { NASDevices.Add(info); });
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("ShowNoNetworkConnected", ex);
            }
        }



        /// <summary>

        /// Load available network drives and add them to the NASDevices list.

        /// </summary>

        private void LoadNetworkDrivesInfo()
        {
            try
            {
                // Waits with no timeout until upnpEvent is signaled; being a manual-reset event,
                // it stays signaled and lets later calls through until StartUPnPScanning resets
                // it.
                upnpEvent.WaitOne();

                // The list is cleared synchronously on the UI thread before any drive is added, so
                // each load replaces the earlier results.
                RunOnUIThread(
                    () => { NASDevices.Clear(); });

                var drives = DriveInfo.GetDrives();
                for (var index = 0; index < drives.Length; ++index)
                {
                    var DriveRootDir = drives[index].RootDirectory.ToString();
                    if (DriveRootDir.Length == 0)
                    {
                        continue;
                    }

                    // get drive type
                    var driveType = InfrastructureUtility.GetDriveType(DriveRootDir);
                    // Only mapped network drives that report ready are listed.
                    if (driveType != DriveType.Network || !drives[index].IsReady)
                    {
                        continue;
                    }

                    var driveName = drives[index].VolumeLabel;
                    // When the drive maps to a UNC path, the name becomes share plus server:
                    // \\server\share gives iPos 8, driveName "share" and computerName "\\server",
                    // so "share (\\server)". Without a UNC path the volume label is kept.
                    var AccessablePath = Utility.GetUNCPath(DriveRootDir);
                    if (!string.IsNullOrEmpty(AccessablePath))
                    {
                        var pos = AccessablePath.TrimEnd('\\');
                        var iPos = AccessablePath.LastIndexOf('\\');
                        if (iPos >= 0 && iPos < AccessablePath.Length)
                        {
                            driveName = AccessablePath.Substring(iPos + 1, AccessablePath.Length - iPos - 1);
                            var computerName = AccessablePath.Substring(0, iPos);
                            if (!string.IsNullOrEmpty(computerName))
                            {
                                driveName = driveName + " (" + computerName + ")";
                            }
                        }
                    }

                    // The drive letter is appended in every case, giving for example "share
                    // (\\server) (Z:)".
                    driveName = driveName + " (" + drives[index].Name.TrimEnd('\\') + ")";
                    // Free space is formatted in the largest fitting unit, followed by the
                    // localized free label.
                    var strFreeSpace = ThemeUtility.GetStringForSizeInHighestUnit(drives[index].AvailableFreeSpace) +
                                       " " + ResourceProvider.LoadString("IDS_FREE");

                    RunOnUIThread(
                        () =>
                        {
                            NASDevices.Add(
                                new BackupTargetDeviceInfo
                                {
                                    Text = driveName,
                                    RootDirectory = DriveRootDir,
                                    Type = driveType,
                                    IsEnabled = true,
                                    FreeSpace = strFreeSpace, 
                                    ImagePath = (string)ResourceProvider.LoadResource("IMG_Path_SmallimageNetWorksNormal"),
                                    HoverImagePath =
                                        (string)ResourceProvider.LoadResource("IMG_Path_SmallimageNetWorksSelected"),
                                    OSImage = (string)ResourceProvider.LoadResource("IMG_Path_Warning"),
                                    IsMappedThroughWindows = true
                                });
                        });
                }
            }
            catch (COMException ex)
            {
                // Only COM, IO and security errors are caught and logged; entries already added
                // stay in the list, and any other exception propagates to the caller.
                LogHelper.UILogger.Debug("LoadNetworkDrivesInfo COMException", ex);
            }
            catch (IOException ex)
            {
                LogHelper.UILogger.Debug("LoadNetworkDrivesInfo IOException", ex);
            }
            catch (SecurityException ex)
            {
                LogHelper.UILogger.Debug("LoadNetworkDrivesInfo SecurityException", ex);
            }
        }

        #region INotifyPropertyChanged Member
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>

        /// Raises the <see cref="E:PropertyChanged" /> event.

        /// </summary>

        /// <param name="name">The name.</param>

        protected virtual void OnPropertyChanged(string name)
        {
            // Raised on the calling thread; FetchNetworkDisks sets IsInProcess from a worker
            // thread, so that notification arrives off the UI thread.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
