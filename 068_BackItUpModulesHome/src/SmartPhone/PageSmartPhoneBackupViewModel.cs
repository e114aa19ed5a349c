/*
 * Runs the phone backup page. It tracks phones connected over Wi-Fi through a duplex WCF client to
 * a local background service, shows a set of help slides, and lets the user open or move the
 * backup folder. Construction and the load command both clear the phone list and queue a pipeline
 * order. That order checks the service, creates the callback client, and pulls the connection
 * string and the device list. When the order completes, the backup folder path is read from the
 * service or defaulted, and the folder is created if needed. After that the service calls back
 * through the IWifiControlServiceCallback methods, and each one hops onto the WPF dispatcher
 * before it touches the phone collection and raises change notifications. Guide tracking reads the
 * Context properties: level three is set by each user action just before tracking is sent and is
 * reset to None when the view unloads.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Alphaleonis.Win32.Filesystem;
using BackItUp.Infrastructure;
using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Interface;
using BackItUp.Infrastructure.Models;
using BackItUp.Infrastructure.EllemexAPIWrapper;
using BackItUp.Infrastructure.Threads;
using BackItUp.Modules.Home.NBWifiService;
using BackItUp.NLogger;
using BackItUp.SmartPhone.CommonWindow;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Utilities.Common;

namespace BackItUp.Modules.Home.SmartPhone
{
    /// <summary>
    /// the page PageSmartPhoneBackup view model
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PageSmartPhoneBackupViewModel : ViewModelBase, IViewInfo, IEllemexGuideTracking, IDisposable, IWifiControlServiceCallback
    {
        #region IViewInfo members

        #region IViewInfo members

        /// <summary>
        /// the name of the view
        /// </summary>
        public string ViewName
        {
            get { return "PageSmartPhoneBackup"; }
        }

        /// <summary>
        /// The description of the view
        /// </summary>
        public string ViewDescripton
        {
            get { return ResourceProvider.LoadString("IDS_BACKUP_MOBILE_ANDROID_ONLY"); }
        }

        /// <summary>
        /// The icon of the view
        /// </summary>
        public ImageSource Icon
        {
            // No icon is supplied for this view, so consumers of IViewInfo always receive null
            // here.
            get { return null; ; }
        }

        /// <summary>
        /// Context operation level one
        /// </summary>
        public int ContextOperationLevelOne
        {
            get { return (int)OperationLevelOneType.Home; }
        }

        /// <summary>
        /// Context operation level two
        /// </summary>
        public int ContextOperationLevelTwo
        {
            get
            {
                return (int)OperationLevelTwoType.Home_MobilePhone;
            }
        }

        /// <summary>
        /// Backing field for level three. OnMoveBackup and OnOpenBackup set it just before calling
        /// SendEllemexGuideTracking, so the tracked event carries the action that caused it.
        /// Unloaded resets it to None.
        /// </summary>
        private int contextOperationLevelThree;
        /// <summary>
        /// Context operation level three
        /// </summary>
        public int ContextOperationLevelThree
        {
            get { return contextOperationLevelThree; }
            private set
            {
                contextOperationLevelThree = value;
            }
        }

        /// <summary>
        /// Context operation level four
        /// </summary>
        public int ContextOperationLevelFour
        {
            get { return 0; }
        }

        /// <summary>
        /// The screen id in InProductTracking for this view
        /// </summary>
        public int ContextScreen
        {
            get { return (int)ScreenName.ConnectMobile; }
        }

        /// <summary>
        /// The default error of the CP slide in InProductTracking for this view
        /// </summary>
        public int ContextError
        {
            get { return 0; }
        }

        /// <summary>
        /// The extra message of the CP slide in InProductTracking for this view
        /// </summary>
        public string ExtraMessage
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// The error message of the CP slide in InProductTracking for this view
        /// </summary>
        public string ErrorMessage
        {
            get { return string.Empty; }
        }
        #endregion
        #endregion

        #region IDisposable override
        /// <summary>
        /// Dispose implementation 
        /// </summary>
        public void Dispose()
        {
            // Calls the disposing overload to release the order factory and the service client.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose resource
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // With disposing false nothing is released, because both fields hold managed objects
            // that may already be gone during finalization.
            if (!disposing)
            {
                return;
            }

            // The factory is disposed only when its runtime type implements IDisposable. It is
            // then nulled, so a second Dispose skips it and a later BookAnOrder would build a
            // fresh one.
            if (_serviceConnectionOrderFactory != null)
            {
                IDisposable factory = _serviceConnectionOrderFactory as IDisposable;
                if (factory != null)
                {
                    factory.Dispose();
                }

                _serviceConnectionOrderFactory = null;
            }

            // Abort tears the duplex channel down at once without waiting for the service. Any
            // exception from Abort or Close is only traced, so disposal never throws to the
            // caller.
            try
            {
                if (_wifiServiceClient != null)
                {
                    _wifiServiceClient.Abort();
                    _wifiServiceClient.Close();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }
        }

        #endregion

        #region Member variables

        /// <summary>
        /// Taken from the service locator in the constructor. It is used only to publish
        /// CurrentViewUpdatedEvent when the view loads.
        /// </summary>
        private IEventAggregator eventAggregator;
        /// <summary>
        /// Created on the first BookAnOrder call and started there. Every device load runs through
        /// it, and Dispose releases it.
        /// </summary>
        private IOrderProcessingFactory _serviceConnectionOrderFactory;
        private ObservableCollection<PresentationSourceItem> _presentationSourceItems;
        private PresentationSourceItem _selectedPresentationSourceItem;

        /// <summary>
        /// Phone list bound by the view. StartLoadConnectedDevices clears it, and AddNewPhoneInfo
        /// and the Wi-Fi callbacks add, remove or update entries on the dispatcher thread.
        /// </summary>
        private ObservableCollection<PhoneInfo> _phoneInfos;
        /// <summary>
        /// Stored selection. The SelectedPhoneInfo getter fills it lazily with the first phone when
        /// it is null.
        /// </summary>
        private PhoneInfo _selectedPhoneInfo;

        #endregion

        #region Expose Member variables

        /// <summary>
        /// Gets or sets the region manager.
        /// </summary>
        /// <value>The region manager.</value>
        [Import]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// Gets or sets the presentation source items
        /// </summary>
        public ObservableCollection<PresentationSourceItem> PresentationSourceItems
        {
            get
            {
                return _presentationSourceItems;
            }
            set
            {
                _presentationSourceItems = value;
                // Replacing the collection raises only this property. The stored selection is not
                // reset.
                RaisePropertyChanged("PresentationSourceItems");
            }
        }

        /// <summary>
        /// Gets or sets the selected presentation source item
        /// </summary>
        public PresentationSourceItem SelectedPresentationSourceItem
        {
            get
            {
                return _selectedPresentationSourceItem;
            }
            set
            {
                // Notifies only when the reference really changes, so a two-way binding writing
                // the same item back does not raise a redundant event.
                if (_selectedPresentationSourceItem != value)
                {
                    _selectedPresentationSourceItem = value;
                    RaisePropertyChanged("SelectedPresentationSourceItem");
                }
            }
        }

        /// <summary>
        /// Gets or sets phone information
        /// </summary>
        public ObservableCollection<PhoneInfo> PhoneInfos
        {
            get
            {
                return _phoneInfos;
            }
            set
            {
                _phoneInfos = value;
                RaisePropertyChanged("PhoneInfos");
                // IsMoreThanOnePhone is derived from the collection, so it is refreshed whenever
                // the collection is replaced. Code that adds or removes items raises it by hand,
                // because item changes do not notify derived properties.
                RaisePropertyChanged("IsMoreThanOnePhone");
            }
        }

        /// <summary>
        /// the boolean value that indicates there are more than one phone connected
        /// </summary>
        public bool IsMoreThanOnePhone
        {
            get
            {
                // Example: an empty list or a single phone gives false, and two phones give true.
                // A null collection gives false.
                return (_phoneInfos != null) && (_phoneInfos.Count > 1);
            }
        }

        /// <summary>
        /// Gets or sets phone information
        /// </summary>
        public PhoneInfo SelectedPhoneInfo
        {
            get
            {
                // A stored selection is returned as it is, even if that phone is no longer in
                // PhoneInfos. Only a null selection is worked out again.
                if (_selectedPhoneInfo != null)
                {
                    return _selectedPhoneInfo;
                }

                // The getter writes the field without raising a notification. With an empty list
                // it stores null, so the next read tries again; once any phone exists the first
                // one sticks.
                _selectedPhoneInfo = (PhoneInfos != null) ? PhoneInfos.FirstOrDefault() : _selectedPhoneInfo;
                return _selectedPhoneInfo;
            }
            set
            {
                _selectedPhoneInfo = value;
                RaisePropertyChanged("SelectedPhoneInfo");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the phone is connected
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // Counts every listed phone whatever its State, so an entry in the disconnected
                // state still makes this true.
                return (PhoneInfos != null) && (PhoneInfos.Count > 0);
            }
        }

        #region PhoneBackup View
        /// <summary>
        /// Public backing field for IsExpanded. Load completion sets the property to true when the
        /// backup folder is newly created or empty, and false when it already has entries.
        /// </summary>
        public bool isExpanded;
        public bool IsExpanded
        {
            get { return isExpanded; }
            set {
                isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        private string _connectionInfoString;
        public string ConnectionInfoString
        {
            get
            {
                return _connectionInfoString;
            }
            set
            {
                _connectionInfoString = value;
                RaisePropertyChanged("ConnectionInfoString");
                // The encrypted copy is recomputed on every set, so the plain and encrypted
                // strings never drift apart. A null or empty value produces an empty encrypted
                // string.
                EncrptedConnectionInfoString = EncryptString(_connectionInfoString);
            }
        }

        private string _encrptedConnectionInfoString;
        public string EncrptedConnectionInfoString
        {
            get
            {
                return _encrptedConnectionInfoString;
                }
            set
            {
                _encrptedConnectionInfoString = value;
                RaisePropertyChanged("EncrptedConnectionInfoString");
                }
            }

        /// <summary>
        /// Null or empty input returns an empty string without calling the helper. Any other input
        /// is passed to NBEncryption.EncrypteString together with the fixed pad constant below, so
        /// the same input always yields the same output.
        /// </summary>
        private string EncryptString(string unEncryptedString)
        {
            if (string.IsNullOrEmpty(unEncryptedString))
            {
                return "";
            }

            const string xorpad = "XOR_PAD_PLACEHOLDER";
            return NBEncryption.EncrypteString(unEncryptedString, xorpad);
        }

        /// <summary>
        /// Current backup folder. It is filled from the service after each load, defaulted under
        /// the user's documents folder when the service has none, and replaced after a successful
        /// move.
        /// </summary>
        private string _backupDataLocalPath;
        public string BackupDataLocalPath
        {
            get { return _backupDataLocalPath; }
            set
            {
                _backupDataLocalPath = value;
                RaisePropertyChanged("BackupDataLocalPath");
            }
        }


        private ICommand _loadCommand;
        public ICommand LoadCommand
        {
            // Each command is created on first access and cached, so bindings that read the
            // property repeatedly share one command object.
            get { return _loadCommand ?? (_loadCommand = new DelegateCommand(OnLoad)); }
        }

        /// <summary>
        /// Assigned once in the constructor. Its execution goes through OnSmartPhoneBackup, and
        /// whether it may run is decided by CanExcute.
        /// </summary>
        public ICommand InstallAppCommand
        {
            get;
            private set;
        }

        private ICommand _disConnectCommand;
        public ICommand DisConnectCommand
        {
            get { return _disConnectCommand ?? (_disConnectCommand = new DelegateCommand(OnDisConnect)); }
        }

        private ICommand _moveBackupCommand;
        public ICommand MoveBackupCommand
        {
            get { return _moveBackupCommand ?? (_moveBackupCommand = new DelegateCommand(OnMoveBackup)); }
        }

        private ICommand _openBackupCommand;
        public ICommand OpenBackupCommand
        {
            get { return _openBackupCommand ?? (_openBackupCommand = new DelegateCommand(OnOpenBackup)); }
        }

        /// <summary>
        /// Scans phones in list order and skips disconnected ones. The first live Wi-Fi phone
        /// yields the Wi-Fi-connected text, while the first live MTP phone ends the scan with null;
        /// other connection types are passed over. Example: [MTP connected, Wi-Fi connected] gives
        /// null, and [Wi-Fi disconnected, Wi-Fi backing up] gives the Wi-Fi text.
        /// </summary>
        public string MobileConnectionStatus
        {
            get
            {
                string deviceConnectionStatus = null;
                if (PhoneInfos != null && PhoneInfos.Count > 0)
                {
                    foreach (PhoneInfo info in PhoneInfos)
                    {
                        if (info.State == PhoneState.StateIsDisconnected)
                        {
                            continue;
                        }
                        if (info.ConnectionType == PhoneConnectionType.WifiConnection)
                        {
                            {
                                deviceConnectionStatus = Utilities.Common.ResourceProvider.LoadString("IDS_MOBILE_BACKUP_WIFI_CONNECTED");
                                break;
                            }
                        }
                        else
                        {
                            if (info.ConnectionType == PhoneConnectionType.MTPConnection)
                            {
                                break;
                            }
                        }
                    }
                }

                return deviceConnectionStatus;
            }
        }
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// Parameterless constructor
        /// </summary>
        [ImportingConstructor]
        public PageSmartPhoneBackupViewModel()
        {
            //Get eventAggregator from service locator
            eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();

            // Assigned through the setter so the view is notified. This must happen before
            // StartLoadConnectedDevices, because AddNewPhoneInfo silently drops phones while the
            // collection is null.
            PhoneInfos = new ObservableCollection<PhoneInfo>();

            // Four help slides, each with a title and image loaded from resources. The "as
            // ImageSource" cast leaves Image null if a resource is missing or of another type.
            PresentationSourceItems = new ObservableCollection<PresentationSourceItem>()
                {
                    new PresentationSourceItem(PSLSelector.HelpIndex1)
                        {
                            Title = Utilities.Common.ResourceProvider.LoadString("IDS_MOBILE_BACKUP_NO1_IMAGE_DESC"), 
                            Image = Utilities.Common.ResourceProvider.LoadResource("IMG_PhoneImage") as ImageSource
                        }, 
                    new PresentationSourceItem(PSLSelector.HelpIndex2)
                        {
                            Title = Utilities.Common.ResourceProvider.LoadString("IDS_MOBILE_BACKUP_NO2_IMAGE_DESC"), 
                            Image = Utilities.Common.ResourceProvider.LoadResource("IMG_PhoneImage1") as ImageSource
                        }, 
                    new PresentationSourceItem(PSLSelector.HelpIndex3)
                        {
                            Title = Utilities.Common.ResourceProvider.LoadString("IDS_MOBILE_BACKUP_NO3_IMAGE_DESC"), 
                            Image = Utilities.Common.ResourceProvider.LoadResource("IMG_PhoneImage2") as ImageSource
                        }, 
                    new PresentationSourceItem(PSLSelector.HelpIndex4)
                        {
                            Title = Utilities.Common.ResourceProvider.LoadString("IDS_MOBILE_BACKUP_NO4_IMAGE_DESC"), 
                            Image = Utilities.Common.ResourceProvider.LoadResource("IMG_PhoneImage3") as ImageSource
                        },
                };
            // Shows the first slide initially. FirstOrDefault keeps this from throwing if the list
            // were ever empty.
            SelectedPresentationSourceItem = PresentationSourceItems.FirstOrDefault();

            // The explicit delegate types bind the object-taking handler and the CanExcute
            // predicate to the generic command.
            InstallAppCommand =
                    new DelegateCommand<object>(new Action<object>(OnSmartPhoneBackup), new Func<object, bool>(this.CanExcute));

            // Queues the first background device load as soon as the object exists, before any
            // view has loaded.
            StartLoadConnectedDevices();
        }
        #endregion

        /// <summary>
        /// Lazily holds an object built with the constructor the first time Instance is read. That
        /// construction queues its own device load and owns its own service client.
        /// </summary>
        private static PageSmartPhoneBackupViewModel instance = null;
        public static PageSmartPhoneBackupViewModel Instance
        {
            get
            {
                if (null == instance)
                {
                    instance = new PageSmartPhoneBackupViewModel();
                }
                return instance;
            }
        }
        
        public override void Loaded(object sender, RoutedEventArgs e)
        {
            // The base handler runs first. This view model is then published so subscribers learn
            // which view is now current.
            base.Loaded(sender, e);

            //Publish current view update event
            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<CurrentViewUpdatedEvent>().Publish(this);
            }
        }

        public override void Unloaded(object sender, RoutedEventArgs e)
        {
            // Level three is cleared before the base handler, so tracking after leaving the page
            // does not report the last action taken here.
            ContextOperationLevelThree = (int)OperationLevelThreeType.None;
            base.Unloaded(sender, e);
        }

        private void OnLoad()
        {
            // Reloading cancels any queued load orders and starts over with an empty phone list.
            StartLoadConnectedDevices();
        }

        private void OnDisConnect()
        {
        }

        /// <summary>
        /// Navigates the main region to the app installation page. The command parameter is
        /// ignored, and the region manager is fetched from the service locator rather than from the
        /// imported RegionManager property.
        /// </summary>
        private void OnSmartPhoneBackup(object parameter)
        {
            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            if (regionManager == null)
            {
                // A missing region manager ends the command with an exception instead of a silent
                // no-op.
                throw new ArgumentNullException("IRegionManager");
            }

            Uri uri = new Uri("PageAppInstallation", UriKind.Relative);
            regionManager.RequestNavigate("MainRegion", uri);
        }

        private void OnMoveBackup()
        {
            // Tracking is sent before the folder picker opens, so an attempt the user cancels is
            // still recorded.
            ContextOperationLevelThree = (int)OperationLevelThreeType.MobileBackupConnected_DefineBackupDir;
            EllemexGuideHelper.SendEllemexGuideTracking(this);

            // Returning here on cancel happens before the service is told anything, which keeps
            // StartMovingBackup and EndMovingBackup paired.
            string newPath = GetNewTargetPath();
            if (string.IsNullOrEmpty(newPath))
            {
                return;
            }

            // The service is told a move is starting before the dialog opens. Every normal path
            // after this reaches EndMovingBackup.
            StartMovingBackup();

            BackItUp.SmartPhone.CommonWindow.CommonWindow commonWindow = new BackItUp.SmartPhone.CommonWindow.CommonWindow();
            // The progress dialog's view model receives its window, the current folder and the
            // chosen target. Its outcome is read through IsSuccessful, IsSelectAgain and NewPath.
            MoveBackupProcessViewModel viewModel = new MoveBackupProcessViewModel(commonWindow, BackupDataLocalPath, newPath);
            commonWindow.DataContext = viewModel;
            commonWindow.Owner = Application.Current.MainWindow;
            commonWindow.ShowDialog();
            // Repeats while the move failed and the user asked to pick another folder. Each round
            // opens the picker and then a fresh dialog. Cancelling the picker leaves the loop
            // holding the last failed view model, so the success check below is false.
            while (!viewModel.IsSuccessful && viewModel.IsSelectAgain)
            {
                newPath = GetNewTargetPath();
                if (string.IsNullOrEmpty(newPath))
                {
                    break;
                }

                BackItUp.SmartPhone.CommonWindow.CommonWindow idw = new BackItUp.SmartPhone.CommonWindow.CommonWindow();
                viewModel = new MoveBackupProcessViewModel(idw, BackupDataLocalPath, newPath);
                idw.DataContext = viewModel;
                idw.Owner = Application.Current.MainWindow;
                idw.ShowDialog();
            }

            // Only a successful move changes the folder, and the new path is taken from the
            // dialog's view model and then pushed to the service.
            if (viewModel.IsSuccessful)
            {
                BackupDataLocalPath = viewModel.NewPath;
                UpdateTargetPath(BackupDataLocalPath);
            }

            EndMovingBackup();
        }

        private string GetNewTargetPath()
        {
            // An empty result means the picker was cancelled or failed. It is returned unchanged
            // so callers stop.
            string targetPath = GetNewTargetPath(BackupDataLocalPath);
            if (string.IsNullOrEmpty(targetPath))
            {
                return targetPath;
            }

            // Trailing slashes are removed, then the fixed backup folder name is appended unless
            // it is already the last part. For example, "D:\Backups\" becomes "D:\Backups\Ellemex
            // BackItUp Device Backup", while a path already ending in that name is left unchanged.
            // The check is case-sensitive.
            targetPath = targetPath.TrimEnd('/', '\\');
            if (!targetPath.EndsWith(@"Ellemex BackItUp Device Backup"))
            {
                targetPath = targetPath + @"\Ellemex BackItUp Device Backup";
            }

            return targetPath;
        }

        /// <summary>
        /// To get new directory information
        /// </summary>
        private static string GetNewTargetPath(string defaultPath)
        {
            string targetPath = "";
            try
            {
                // The dialog description is set only when the resource text is non-empty;
                // otherwise the dialog keeps its own default.
                string emptyFileNameStr = ResourceProvider.LoadString("IDS_EMPTY_FILENAME_MSG");

                System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
                fbd.ShowNewFolderButton = true;
                if (emptyFileNameStr.Length != 0)
                {
                    fbd.Description = emptyFileNameStr;
                }

                // A missing default folder is created first so the dialog can preselect it.
                if (!string.IsNullOrEmpty(defaultPath) && !Directory.Exists(defaultPath))
                {
                    Directory.CreateDirectory(defaultPath);
                }

                // Directory.Exists returns false for an empty path, so this branch is taken
                // exactly when defaultPath is null or empty. The dialog then starts at My
                // Computer; otherwise it opens on defaultPath.
                if (string.IsNullOrEmpty(defaultPath) && !Directory.Exists(defaultPath))
                {
                    fbd.RootFolder = Environment.SpecialFolder.MyComputer;
                }
                else
                {
                    fbd.SelectedPath = defaultPath;
                }

                // The ShellWin32Window is passed as the dialog's owner window.
                ShellWin32Window foldV = new ShellWin32Window();
                if (fbd.ShowDialog(foldV) == System.Windows.Forms.DialogResult.OK)
                {
                    targetPath = fbd.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one while creating the default folder, is logged and
                // yields the empty string, which callers treat like a cancel.
                LogHelper.UILogger.Error("Failed", ex);
            }

            return targetPath;
        }

        private void OnOpenBackup()
        {
            try
            {
                if (string.IsNullOrEmpty(BackupDataLocalPath))
                {
                    // An empty path falls back to the fixed folder under the user's documents
                    // folder. This sets the bound property but does not send the path to the
                    // service.
                    BackupDataLocalPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\Ellemex BackItUp Device Backup";
                }

                if (!Directory.Exists(BackupDataLocalPath))
                {
                    Directory.CreateDirectory(BackupDataLocalPath);
                }

                // Checked again after the create attempt, so tracking is sent and the folder
                // opened only when it really exists. Process.Start on a directory path opens it
                // with the Windows shell.
                if (Directory.Exists(BackupDataLocalPath))
                {
                    ContextOperationLevelThree = (int)OperationLevelThreeType.MobileBackupConnected_OpenBackups;
                    EllemexGuideHelper.SendEllemexGuideTracking(this);

                    System.Diagnostics.Process.Start(BackupDataLocalPath);
                }
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("Failed", e);
            }
        }
        
        #region Large file service
        /// <summary>
        /// True when the service was found running or the last device query succeeded.
        /// ValidateService, LoadConnectedWifiDevices and StopWifiServiceClient clear it on failure.
        /// </summary>
        private bool _isServiceValid;
        private WifiControlServiceClient _wifiServiceClient;

        /// <summary>
        /// Both the valid flag and a live client object are needed. A stopped service or a
        /// torn-down client gives false.
        /// </summary>
        public bool IsPipeConnected()
        {
            if (_isServiceValid)
            {
                if (_wifiServiceClient != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the service state and, if the service is installed but stopped, blocks until it
        /// starts. It creates the duplex client only when the service is valid and no client
        /// exists, passing this object as the callback target. Any exception tears the client down
        /// and clears the flag.
        /// </summary>
        public void ValidateService()
        {
            try
            {
                // Check if service is running
                NBServiceController serviceController = new NBServiceController(NBServiceController.NBServiceName);
                // The flag reflects the state before any wait. Example: a service that is
                // installed but stopped leaves the flag false after the wait, so no client is made
                // this pass, and the next load validates again.
                _isServiceValid = serviceController.IsServiceRunning;
                if (serviceController.IsServiceInstalled && !serviceController.IsServiceRunning)
                {
                    // Service is not running now.  Wait for it to be started.
                    serviceController.WaitServiceStarted();
                }

                if (_isServiceValid && _wifiServiceClient == null)
                {
                    // The InstanceContext routes the service's callbacks to the WifiDevice methods
                    // on this object.
                    InstanceContext context = new InstanceContext(this);
                    _wifiServiceClient = new WifiControlServiceClient(context);
                    _wifiServiceClient.AddServicePortToWinFireWall();
                }
            }
            catch (Exception e)
            {
                // Stops and nulls any half-built client so the next ValidateService starts clean.
                StopWifiServiceClient();
                _isServiceValid = false;
                LogHelper.UILogger.Error("Failed", e);
            }
        }

        /// <summary>
        /// Runs as the single item of the load order on the factory's thread. Validation is
        /// repeated only while the flag is false, and the device query does nothing when no client
        /// exists.
        /// </summary>
        void LoadConnectedDevices()
        {
            if (!_isServiceValid)
            {
                ValidateService();
            }

            LoadConnectedWifiDevices();
        }
        #region Service proxy
        /// <summary>
        /// Each service proxy method below does nothing without a client and logs failures instead
        /// of throwing, so the move flow and the load flow carry on if the service is gone.
        /// </summary>
        private void StartMovingBackup()
        {
            try
            {
                if (_wifiServiceClient != null)
                {
                    _wifiServiceClient.StartMovingBackups();
                }
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("Failed", e);
            }
        }

        private void EndMovingBackup()
        {
            try
            {
                if (_wifiServiceClient != null)
                {
                    _wifiServiceClient.StopMovingBackups();
                }
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("Failed", e);
            }
        }

        private void UpdateTargetPath(string targetPath)
        {
            try
            {
                if (_wifiServiceClient != null)
                {
                    _wifiServiceClient.SetTargetPath(targetPath);
                }
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("Failed", e);
            }
        }

        /// <summary>
        /// Returns null when there is no client, when the service answers null or empty, or when
        /// the call fails. The load completion handler treats all of these alike and falls back to
        /// the default folder.
        /// </summary>
        private string GetServiceTargetPath()
        {
            string targetPath = null;
            try
            {
                if (_wifiServiceClient != null)
                {
                    string path = _wifiServiceClient.GetTargetPath();
                    if (!string.IsNullOrEmpty(path))
                    {
                        targetPath = path;
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("Failed", e);
            }

            return targetPath;
        }
        #endregion

        /// <summary>
        /// The factory is created and started on the first order. With cancelAllOrders set, the
        /// factory is asked to cancel all orders before the new one is booked.
        /// </summary>
        private void BookAnOrder(IPipelineOrder order, bool cancelAllOrders)
        {
            if (_serviceConnectionOrderFactory == null)
            {
                _serviceConnectionOrderFactory = new OrderProcessingFactory(2, 1);
                _serviceConnectionOrderFactory.StartOrderProcessing();
            }

            if (cancelAllOrders)
            {
                _serviceConnectionOrderFactory.CancelAllOrders(null);
            }
            _serviceConnectionOrderFactory.BookAnOrder(order);
        }

        /// <summary>
        /// Clears the list on the calling thread before queuing, so phones appear again only as the
        /// new order finds them. Pending orders are cancelled through BookAnOrder.
        /// </summary>
        public void StartLoadConnectedDevices()
        {
            if (_phoneInfos != null)
            {
                _phoneInfos.Clear();
            }

            // Each order wraps one action. The Completed handler is attached before booking so it
            // cannot miss a fast completion.
            PipelineOrder newOrder = new PipelineOrder("LoadConnectedDevices", null) { OrderItems = new Collection<IOrderItem>() };
            newOrder.OrderItems.Add(new OrderItem(new Action(LoadConnectedDevices)));
            newOrder.Completed += OnOrderCompleted_LoadConnectedDevices;
            BookAnOrder(newOrder, true);
        }

        /// <summary>
        /// Resolves the backup folder once devices are loaded. An empty service path is replaced by
        /// the default folder, which is then written back to the service so both sides agree.
        /// </summary>
        private void OnOrderCompleted_LoadConnectedDevices(object sender, OderCompletedEventArgs e)
        {
            string path = GetServiceTargetPath();
            if (string.IsNullOrEmpty(path))
            {
                BackupDataLocalPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\Ellemex BackItUp Device Backup";
                UpdateTargetPath(BackupDataLocalPath);
            }
            else
            {
                BackupDataLocalPath = path;
            }

            try
            {
                // IsExpanded becomes true when the folder is created now or exists with no
                // entries. Example: an existing folder holding three files gives false.
                if (!Directory.Exists(BackupDataLocalPath))
                {
                    IsExpanded = true;
                    Directory.CreateDirectory(BackupDataLocalPath);
                }
                else
                {
                    string[] fileItems = Directory.GetFileSystemEntries(BackupDataLocalPath);
                    IsExpanded = (fileItems.Length == 0);
                }
            }
            catch (Exception exception)
            {
                // Folder errors are only logged at debug level, and the notifications below are
                // still raised.
                LogHelper.UILogger.Debug("OnOrderCompleted_LoadConnectedDevices", exception);
            }
            // Refreshes every property derived from the phone list once the load has finished.
            RaisePropertyChanged("IsConnected");
            RaisePropertyChanged("IsMoreThanOnePhone");
            RaisePropertyChanged("SelectedPhoneInfo");
            RaisePropertyChanged("MobileConnectionStatus");
        }

        /// <summary>
        /// Drops the phone when the collection is null or no WPF application exists. When called
        /// off the UI thread, it posts itself to the dispatcher and returns at once, so the loading
        /// thread does not wait for the UI.
        /// </summary>
        private void AddNewPhoneInfo(PhoneInfo newPhoneInfo)
        {
            if (_phoneInfos == null)
            {
                return;
            }

            try
            {
                if (Application.Current == null)
                {
                    return;
                }

                if (!Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.BeginInvoke(
                        new Action<PhoneInfo>(AddNewPhoneInfo),
                        newPhoneInfo);
                    return;
                }

                // A load that was still running when the list was cleared may post the same phone
                // again, so a phone already listed is not added twice.
                if (_phoneInfos.Any(p => Equals(p.Id, newPhoneInfo.Id)
                                         && Equals(p.Name, newPhoneInfo.Name)
                                         && p.ConnectionType == newPhoneInfo.ConnectionType))
                {
                    return;
                }

                // The derived properties are raised by hand because they do not track collection
                // changes.
                _phoneInfos.Add(newPhoneInfo);
                RaisePropertyChanged("IsConnected");
                RaisePropertyChanged("IsMoreThanOnePhone");
                RaisePropertyChanged("SelectedPhoneInfo");
                RaisePropertyChanged("MobileConnectionStatus");
            }
            catch (Exception exception)
            {
                LogHelper.UILogger.Error("Failed", exception);
            }
        }

        /// <summary>
        /// A plain numeric cast, so the mapping is correct only while both enums keep matching
        /// underlying values.
        /// </summary>
        PhoneState ConvertFromWifiState(WifiDeviceState wifiDeviceState)
        {
            return (PhoneState)wifiDeviceState;
        }

        /// <summary>
        /// Reads the connection string first, which also recomputes its encrypted copy, then maps
        /// each device: device_name becomes Id and device_model becomes Name. A null device array
        /// throws in the foreach and is handled like any other failure.
        /// </summary>
        void LoadConnectedWifiDevices()
        {
            try
            {
                if (_wifiServiceClient != null)
                {
                    ConnectionInfoString = _wifiServiceClient.GetConnnectionString();
                    WifiDeviceInformation[] wifiDeviceInformations = _wifiServiceClient.GetConnectedDevices();
                    foreach (WifiDeviceInformation wifiDeviceInformation in wifiDeviceInformations)
                    {
                        PhoneInfo newPhoneInfo = new PhoneInfo()
                                                     {
                                                         Id = wifiDeviceInformation.device_name,
                                                         Name = wifiDeviceInformation.device_model,
                                                         ConnectionType = PhoneConnectionType.WifiConnection,
                                                         State = ConvertFromWifiState(wifiDeviceInformation.device_state)
                                                     };

                        AddNewPhoneInfo(newPhoneInfo);
                    }

                    // A successful query marks the service valid even if it was set false earlier
                    // in the same load.
                    _isServiceValid = true;
                }
            }
            catch (Exception exception)
            {
                // On failure the flag, the connection strings and the client are all cleared, so
                // the next load goes through ValidateService again.
                _isServiceValid = false;
                ConnectionInfoString = string.Empty;
                StopWifiServiceClient();
                LogHelper.UILogger.Error("Failed", exception);
            }
        }

        /// <summary>
        /// Aborts and closes the client and nulls the field, so ValidateService will build a new
        /// one. The field is nulled even when teardown throws.
        /// </summary>
        void StopWifiServiceClient()
        {
            try
            {
                if (_wifiServiceClient != null)
                {
                    _wifiServiceClient.Abort();
                    _wifiServiceClient.Close();
                    _wifiServiceClient = null;
                }

                _isServiceValid = false;
            }
            catch (Exception exception)
            {
                _wifiServiceClient = null;
                LogHelper.UILogger.Error("Failed", exception);
            }
        }

        /// <summary>
        /// Service callback for a newly connected phone. It hops to the dispatcher like the other
        /// callbacks and then appends a Wi-Fi phone in the connected state. Unlike AddNewPhoneInfo,
        /// it does not check for an existing entry first. It also keeps the machine awake while
        /// phones are connected.
        /// </summary>
        public void WifiDeviceConnected(string deviceId, string deviceModelName)
        {
            try
            {
                if (Application.Current == null)
                {
                    return;
                }

                if (!Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.BeginInvoke(
                        new Action<string, string>(WifiDeviceConnected),
                        deviceId,
                        deviceModelName);
                    return;
                }

                PhoneInfo newPhoneInfo = new PhoneInfo()
                                             {
                                                 Id = deviceId,
                                                 Name = deviceModelName,
                                                 ConnectionType = PhoneConnectionType.WifiConnection,
                                                 State = PhoneState.StateIsConnnected
                                             };

                PhoneInfos.Add(newPhoneInfo);

                RaisePropertyChanged("IsConnected");
                RaisePropertyChanged("IsMoreThanOnePhone");
                RaisePropertyChanged("SelectedPhoneInfo");
                RaisePropertyChanged("MobileConnectionStatus");

                Utility.PreventSleep(true);
            }
            catch (Exception e)
            {
                // On failure, sleep is allowed again only when no phone remains listed.
                if (PhoneInfos.Count == 0)
                {
                    Utility.PreventSleep(false);
                }
                LogHelper.UILogger.Error("Failed", e);
            }
        }

        /// <summary>
        /// Removes only the first entry matching id, model name and Wi-Fi type. The notifications
        /// are raised even when nothing matched. A null id or name throws inside the loop and is
        /// only logged.
        /// </summary>
        public void WifiDeviceDisconnected(string deviceId, string deviceModelName)
        {
            try
            {
                if (Application.Current == null)
                {
                    return;
                }

                if (!Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.BeginInvoke(
                        new Action<string, string>(WifiDeviceDisconnected),
                        deviceId,
                        deviceModelName);
                    return;
                }

                for (int i = 0; i < PhoneInfos.Count; i++ )
                {
                    if (deviceId.Equals(PhoneInfos[i].Id)
                        && deviceModelName.Equals(PhoneInfos[i].Name)
                        && PhoneInfos[i].ConnectionType == PhoneConnectionType.WifiConnection)
                    {
                        PhoneInfos.RemoveAt(i);
                        break;
                    }
                }

                RaisePropertyChanged("IsConnected");
                RaisePropertyChanged("IsMoreThanOnePhone");
                RaisePropertyChanged("SelectedPhoneInfo");
                RaisePropertyChanged("MobileConnectionStatus");

                // Once the last phone is gone the machine may sleep again, which pairs with
                // PreventSleep(true) in WifiDeviceConnected.
                if (PhoneInfos.Count == 0)
                {
                    Utility.PreventSleep(false);
                }
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("Failed", e);
            }
        }

        /// <summary>
        /// Updates the matching Wi-Fi phone's State in place according to the operation. Operation
        /// types not listed leave the state unchanged.
        /// </summary>
        public void WifiDeviceOperationStarted(string deviceId, string deviceModelName, WifiDeviceOperationType operationType)
        {
            try
            {
                if (Application.Current == null)
                {
                    return;
                }

                if (!Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.BeginInvoke(
                        new Action<string, string, WifiDeviceOperationType>(WifiDeviceOperationStarted),
                        deviceId,
                        deviceModelName,
                        operationType);
                    return;
                }
                
                for (int i = 0; i < PhoneInfos.Count; i++)
                {
                    if (deviceId.Equals(PhoneInfos[i].Id)
                        && deviceModelName.Equals(PhoneInfos[i].Name)
                        && PhoneInfos[i].ConnectionType == PhoneConnectionType.WifiConnection)
                    {
                        switch (operationType)
                        {
                            case WifiDeviceOperationType.OperationBackup:
                                PhoneInfos[i].State = PhoneState.StateIsBackingUp;
                                break;
                            case WifiDeviceOperationType.OperationRestore:
                                PhoneInfos[i].State = PhoneState.StateIsRestoring;
                                break;
                            case WifiDeviceOperationType.OperationRemoveBackup:
                                PhoneInfos[i].State = PhoneState.StateIsRemoving;
                                break;
                        }

                        // The PhoneInfo object is changed in place, so the selection binding is
                        // re-raised only when this phone is the selection, as judged by
                        // PhoneInfo.Equals. A match means the list is non-empty, so the getter
                        // does not return null here.
                        if (SelectedPhoneInfo.Equals(PhoneInfos[i]))
                        {
                            RaisePropertyChanged("SelectedPhoneInfo");
                        }
                        break;
                    }
                }
                // Raised on every call, because a state change can alter which phone the status
                // scan stops at.
                RaisePropertyChanged("MobileConnectionStatus");
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("Failed", e);
            }
        }

        /// <summary>
        /// Whatever operation ended, the matching phone goes back to the connected state.
        /// </summary>
        public void WifiDeviceOperationEnded(string deviceId, string deviceModelName, WifiDeviceOperationType operationType)
        {
            try
            {
                if (Application.Current == null)
                {
                    return;
                }

                if (!Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.BeginInvoke(
                        new Action<string, string, WifiDeviceOperationType>(WifiDeviceOperationEnded),
                        deviceId,
                        deviceModelName,
                        operationType);
                    return;
                }

                for (int i = 0; i < PhoneInfos.Count; i++)
                {
                    if (deviceId.Equals(PhoneInfos[i].Id)
                        && deviceModelName.Equals(PhoneInfos[i].Name)
                        && PhoneInfos[i].ConnectionType == PhoneConnectionType.WifiConnection)
                    {
                        PhoneInfos[i].State = PhoneState.StateIsConnnected;
                        if (SelectedPhoneInfo.Equals(PhoneInfos[i]))
                        {
                            RaisePropertyChanged("SelectedPhoneInfo");
                        }
                        break;
                    }
                }
                RaisePropertyChanged("MobileConnectionStatus");
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("Failed", e);
            }
        }

        public void WifiConnectionInfoStringModified(string newConnectionInfoString)
        {
            try
            {
                // Goes through the setter, so the encrypted copy and both change notifications are
                // updated together.
                ConnectionInfoString = newConnectionInfoString;
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("Failed", e);
            }
        }
        #endregion
    }
}
