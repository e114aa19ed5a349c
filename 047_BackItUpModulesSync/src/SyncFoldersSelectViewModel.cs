/*
 * View model for the step where the user picks the two folders and the sync type of a job.
 * OnNavigatedTo stores the navigation parameters and the journal, and Loaded then copies paths and
 * type from the SyncNaviInfo held in those parameters into LeftFolder, RightFolder and
 * SelectSyncType. Each folder setter recomputes both error texts, the swap command's availability,
 * CanGoForward and a tracking snapshot. Going forward writes the choices back into the same
 * SyncNaviInfo, may ask for confirmation, and then navigates MainRegion to SyncOptionView with the
 * same parameters.
 */
namespace BackItUp.Modules.Sync
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using Alphaleonis.Win32.Filesystem;
    using BackItUp.Infrastructure;
    using BackItUp.Infrastructure.Events;
    using BackItUp.Infrastructure.Interface;
    using BackItUp.Infrastructure.Navigation;
    using BackItUp.Infrastructure.EllemexAPIWrapper;
    using BackItUp.NLogger;
    using BackItUp.Theme;
    using BIUCore.Models;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using Utilities.Common;
    using Utilities.Extensions;

    [ExportAttribute]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SyncFoldersSelectViewModel : ViewModelBase, IViewInfo, IEllemexGuideTracking, Microsoft.Practices.Prism.Regions.INavigationAware,
               INavigationExtension, ICleanup
    {
        /// <summary>
        /// Journal of the region this view was navigated in, captured in OnNavigatedTo. It stays
        /// null until then, and in that case OnGoBack falls back to the home view.
        /// </summary>
        private IRegionNavigationJournal navigationJournal;
        #region Properties
        [ImportAttribute]
        public IRegionManager RegionManager { get; set; }

     
        /// <summary>
        /// Assigned by the constructor, which rejects null because Loaded publishes through this
        /// aggregator.
        /// </summary>
        public IEventAggregator EventAggregator { get; set; }

        private string _leftFolder = string.Empty;
        public string LeftFolder
        {
            get
            {
                return this._leftFolder;
            }
            set
            {
                this._leftFolder = value;
                this.RaisePropertyChanged("LeftFolder");
                // Both error texts compare the two folders against each other, so changing either
                // folder has to raise both.
                this.RaisePropertyChanged("LeftErrorText");
                this.RaisePropertyChanged("RightErrorText");
                // CanSyncIcon depends on the folder values, so the swap button's enabled state is
                // re-queried on every change.
                var exc = SyncIconCommand as DelegateCommand<object>;
                if (exc != null)
                {
                    exc.RaiseCanExecuteChanged();
                }
                this.CheckCanGoForward();
                // The tracking fields are set before the send so the snapshot reports a folder
                // change (level three 2, empty extra message) rather than a sync-type change.
                extraMessage = string.Empty;
                contextOperationLevelThree = 2;
                EllemexGuideHelper.SendEllemexGuideTracking(this);
            }
        }
       
        /// <summary>
        /// An empty string means the folder is acceptable. The checks run in order: an empty or
        /// nonexistent directory, an exact match with RightFolder under string.Compare's
        /// case-sensitive culture comparison, then IsSubDir(RightFolder, LeftFolder). For example,
        /// "C:\A" on both sides fails the second check and yields the different-path message.
        /// </summary>
        public string LeftErrorText
        {
            get
            {
                string leftFolder = this.LeftFolder;
                if (string.IsNullOrEmpty(leftFolder) || !Alphaleonis.Win32.Filesystem.Directory.Exists(leftFolder))
                {
                    return ResourceProvider.LoadString("IDS_SYNC_SELECT_RIGHT_PATH");
                }

                if (string.Compare(this.LeftFolder, this.RightFolder) == 0)
                {
                    return ResourceProvider.LoadString("IDS_SYNC_SELECT_DIFF_PATH");
                }

                if (PathHelper.IsSubDir(this.RightFolder, this.LeftFolder))
                {
                    return ResourceProvider.LoadString("IDS_SYNC_SELECT_DIFF_PATH");
                }

                return String.Empty;
            }
        }

        private string _rightFolder = string.Empty;
        public string RightFolder
        {
            get
            {
                return this._rightFolder;
            }
            set
            {
                // Same notification, command refresh and tracking sequence as LeftFolder's setter,
                // for the other side.
                this._rightFolder = value;
                this.RaisePropertyChanged("RightFolder");
                this.RaisePropertyChanged("LeftErrorText");
                this.RaisePropertyChanged("RightErrorText");
                var exc = SyncIconCommand as DelegateCommand<object>;
                if (exc != null)
                {
                    exc.RaiseCanExecuteChanged();
                }

                this.CheckCanGoForward();
                extraMessage = string.Empty;
                contextOperationLevelThree = 2;
                EllemexGuideHelper.SendEllemexGuideTracking(this);
            }
        }
        /// <summary>
        /// Runs the same three checks as LeftErrorText, applied to RightFolder, with the IsSubDir
        /// arguments in swapped order.
        /// </summary>
        public string RightErrorText
        {
            get
            {
                string rightFolder = this.RightFolder;
                if (string.IsNullOrEmpty(rightFolder) || !Alphaleonis.Win32.Filesystem.Directory.Exists(rightFolder))
                {
                    return ResourceProvider.LoadString("IDS_SYNC_SELECT_RIGHT_PATH");
                }

                if (string.Compare(this.LeftFolder, this.RightFolder) == 0)
                {
                    return ResourceProvider.LoadString("IDS_SYNC_SELECT_DIFF_PATH");
                }

                if (PathHelper.IsSubDir(this.LeftFolder, this.RightFolder))
                {
                    return ResourceProvider.LoadString("IDS_SYNC_SELECT_DIFF_PATH");
                }

                return String.Empty;
            }
        }

        private string _errorText = string.Empty;
        public string ErrorText
        {
            get
            {
                return this._errorText;
            }
            set
            {
                this._errorText = value;
                this.RaisePropertyChanged("ErrorText");
            }
        }

        private bool _isLeftFolderFocused;
        public bool IsLeftFolderFocused
        {
            get
            {
                return _isLeftFolderFocused;
            }

            set
            {
                // Raises PropertyChanged only on an actual change, as do the other two focus
                // flags.
                if (_isLeftFolderFocused != value)
                {
                    _isLeftFolderFocused = value;
                    RaisePropertyChanged("IsLeftFolderFocused");
                }
            }
        }

        private bool _isRightFolderFocused;
        public bool IsRightFolderFocused
        {
            get
            {
                return _isRightFolderFocused;
            }

            set
            {
                if (_isRightFolderFocused != value)
                {
                    _isRightFolderFocused = value;
                    RaisePropertyChanged("IsRightFolderFocused");
                }
            }
        }

        private bool _IsJobNameFocused;
        public bool IsJobNameFocused
        {
            get
            {
                return _IsJobNameFocused;
            }

            set
            {
                if (_IsJobNameFocused != value)
                {
                    _IsJobNameFocused = value;
                    RaisePropertyChanged("IsJobNameFocused");
                }
            }
        }
      
        /// <summary>
        /// Defaults to Sync11. The folder labels are assigned on every set, while the rest of the
        /// setter only acts on an actual change. For mirror they read primary/secondary, otherwise
        /// left/right.
        /// </summary>
        private SyncType _selectSyncType = SyncType.Sync11;
        public SyncType SelectSyncType
        {
            get { return _selectSyncType; }
            set
            {
                DisplayedLeftFolder = value == SyncType.SyncMirror ? ResourceProvider.LoadString("IDS_PRIMARY_FOLDER") : ResourceProvider.LoadString("IDS_LEFT_FOLDER");;
                DisplayedRightFolder = value == SyncType.SyncMirror ? ResourceProvider.LoadString("IDS_SECONDARY_FOLDER") : ResourceProvider.LoadString("IDS_RIGHT_FOLDER");  
                if (_selectSyncType != value)
                {
                    _selectSyncType = value;
                    RaisePropertyChanged("SelectSyncType");
                    // The extra message becomes the enum name, for example "SyncMirror", together
                    // with level three 1, so the snapshot marks a sync-type change.
                    extraMessage = _selectSyncType.ToString();
                    contextOperationLevelThree = 1;
                    EllemexGuideHelper.SendEllemexGuideTracking(this);
                }
            }
        }

        /// <summary>
        /// Each description string is loaded from resources on every read.
        /// </summary>
        public string Sync11Description
        {
            get { return ResourceProvider.LoadString("IDS_MAKE_BOTH_FOLDERS_IDENTICAL_NEW"); }
        }
        public string SyncToRightDescription
        {
            get { return ResourceProvider.LoadString("IDS_COPY_NEW_AND_CHANGED_FOLDER"); }
        }

        public string SyncMSDescription
        {
            get { return ResourceProvider.LoadString("IDS_SYNC_FROM_PRIMARY_TO_SECONDARY"); }
        }
      

        private string navigationBarMainContent = string.Empty;
		
		public string NavigationBarMainContent
		{
			get { return navigationBarMainContent; }
			set
			{
				navigationBarMainContent = value;
				RaisePropertyChanged("NavigationBarMainContent");
			}
		}

        private bool isLoadingStatusBarData = false;
        public bool IsLoadingStatusBarData
        {
            get { return isLoadingStatusBarData; }
            set
            {
                this.isLoadingStatusBarData = value;
                this.RaisePropertyChanged("IsLoadingStatusBarData");
            }
        }

        private string _displayedLeftFolder = string.Empty;
        /// <summary>
        /// Label text for the left side, assigned by the SelectSyncType setter rather than by user
        /// input.
        /// </summary>
        public string DisplayedLeftFolder
        {
            get
            {
                return this._displayedLeftFolder;
            }
            set
            {
                this._displayedLeftFolder = value;
                this.RaisePropertyChanged("DisplayedLeftFolder");
            }
        }

        private string _displayedRightFolder = string.Empty;
        public string DisplayedRightFolder
        {
            get
            {
                return this._displayedRightFolder;
            }
            set
            {
                this._displayedRightFolder = value;
                this.RaisePropertyChanged("DisplayedRightFolder");
            }
        }
        #endregion

        #region Commands

        public ICommand BrowseLeftCommand { get; set; }
        public ICommand BrowseRightCommand { get; set; }
        /// <summary>
        /// Swaps the two folders. It is enabled while at least one folder is non-empty.
        /// </summary>
        public ICommand SyncIconCommand { get; set; }
        public ICommand GoBackCommand { get; set; }
        public ICommand GoForwardCommand { get; set; }

        #endregion

        #region Constructor
        [ImportingConstructorAttribute]
        public SyncFoldersSelectViewModel(IEventAggregator eventAggregator)
        {
            if (eventAggregator == null)
            {
                throw new ArgumentNullException("eventAggregator");
            }

            EventAggregator = eventAggregator;

            this.InitCommands();
        }
        #endregion

        #region Overridden Methods
        public override void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);
            // Announces this instance as the current view before the fields are refreshed from the
            // job.
            EventAggregator.GetEvent<CurrentViewUpdatedEvent>().Publish(this);
            // Needs OnNavigatedTo to have stored ComplexParamObject first. The setters it triggers
            // also recompute CanGoForward, replacing the value OnNavigatedTo derived from the
            // journal.
            this.UpdateDataFromSyncJob();
        }

        public override void Unloaded(object sender, RoutedEventArgs e)
        {
            base.Unloaded(sender, e);
        }
        #endregion

        #region Private Methods

        private void InitCommands()
        {
            // CanExcute comes from the base class. Only SyncIconCommand has its own condition.
            BrowseLeftCommand = new DelegateCommand<object>(OnBrowseLeft, this.CanExcute);
            BrowseRightCommand = new DelegateCommand<object>(OnBrowseRight, this.CanExcute);
            SyncIconCommand = new DelegateCommand<object>(OnSyncIcon, CanSyncIcon);
            GoBackCommand = new DelegateCommand<object>(OnGoBack, this.CanExcute);
            GoForwardCommand = new DelegateCommand<object>(OnGoForward, CanExcute);
        }

        
        private void OnGoBack(object obj)
        {
            // Goes back through the journal when it can. When the journal is null or at its start,
            // the user goes to the home view instead.
            if (this.navigationJournal != null)
            {
                if (this.navigationJournal.CanGoBack)
                {
                    this.navigationJournal.GoBack();
                    return;
                }
            }
            else
            {
                LogHelper.UILogger.Debug("navigationJournal is NULL");
            }
            ViewController.Instance.GotoHomeView(null);
        }

        private void OnGoForward(object obj)
        {
            // SaveData runs before the check, so the chosen paths and type are written into the
            // job even when moving on is refused or the user answers No.
            this.SaveData();
            if (!IsAllowToNext())
            {
                return;
            }
            // Registers SyncOptionView with MainRegion so the relative Uri can be resolved.
            // Passing the same parameter object hands the shared SyncNaviInfo to the next step.
            ViewController.Instance.AddView("MainRegion", "SyncOptionView", typeof(SyncOptionView));
            var target = new Uri("SyncOptionView", UriKind.Relative);
            NavigationParameters param = this.ComplexParamObject;
            RegionManager.Regions["MainRegion"].RequestNavigate(target, param);
        }

        /// <summary>
        /// Returns false when RightFolder is empty or no SyncNaviInfo is found. It returns true
        /// without asking for a non-mirror type, an existing job, a nonexistent right folder, or a
        /// listing that IsArrayNull accepts. Example: a new SyncMirror job whose right folder
        /// "D:\Backup" exists with entries shows the warning, where Yes proceeds and No stays.
        /// </summary>
        private bool IsAllowToNext()
        {
            SyncNaviInfo syncNaviInfo = this.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as SyncNaviInfo;
            if (RightFolder.IsNullOrEmpty() || syncNaviInfo.IsNull())
            {
                return false;
            }

            if (syncNaviInfo.TempJob.SyncOption.SyncType != SyncType.SyncMirror)
            {
                return true;
            }

            if (!syncNaviInfo.IsCreateNew)
            {
                return true;
            }

            var dirInfo = new DirectoryInfo(RightFolder);
            if (!dirInfo.Exists)
            {
                return true;
            }

            if (dirInfo.GetFileSystemInfos().IsArrayNull())
            {
                return true;
            }
            // A true result from ShowTaskDialog is treated as the Yes button.
            const bool BTNYES = true;
            if (TaskDialogHelper.ShowTaskDialog("Ellemex BackItUp", ResourceProvider.LoadString("IDS_SYNC_MS_WARNING"), ResourceProvider.LoadString("IDS_YES"), ResourceProvider.LoadString("IDS_NO"), null) == BTNYES)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates SyncOption if it is missing, then copies both paths and the type. Sync11 maps to
        /// one analytics label and every other type to the second.
        /// </summary>
        private void SaveData()
        {
            var syncNaviInfo = this.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as SyncNaviInfo;
            if (syncNaviInfo.TempJob.SyncOption == null)
            {
                syncNaviInfo.TempJob.SyncOption = new SyncOption();
            }

            AnalyticsHelper.TrackEvent("SyncJob", this.SelectSyncType == SyncType.Sync11 ? "Sync%20folder%201:1" : "Sync%20folder%20left%20to%20right");

            syncNaviInfo.TempJob.LeftPath = this.LeftFolder;
            syncNaviInfo.TempJob.RightPath = this.RightFolder;

            syncNaviInfo.TempJob.SyncOption.SyncType = this.SelectSyncType;
            // The mode follows the type: SyncMirror gives SyncMode.SyncMirror, and any other type
            // gives SyncMode.Sync.
            if (this.SelectSyncType == SyncType.SyncMirror)
            {
                syncNaviInfo.TempJob.SyncOption.SyncMode = SyncMode.SyncMirror;
            }
            else
            {
                syncNaviInfo.TempJob.SyncOption.SyncMode = SyncMode.Sync;
            }
        }
        /// <summary>
        /// Swaps through the setters, so after the first assignment both folders briefly hold the
        /// same path and notifications and tracking also fire for that state. With Left "A" and
        /// Right "B", the steps are Left "B" (both "B"), then Right "A".
        /// </summary>
        private void OnSyncIcon(object obj)
        {
            var tempPath = this.RightFolder;
            var tempPath1 = this.LeftFolder;
            this.LeftFolder = tempPath;
            this.RightFolder = tempPath1;
            this.RaisePropertyChanged("LeftErrorText");
        }

        private bool CanSyncIcon(object obj)
        {
            // Returns false only when both folders are empty, so swapping two empty paths is not
            // offered.
            return !string.IsNullOrEmpty(this.LeftFolder) || !string.IsNullOrEmpty(this.RightFolder);
        }

        private void OnBrowseLeft(object obj)
        {
            string folder = PathHelper.BrowseFolder(ResourceProvider.LoadString("IDS_CHOOSE_LEFT_FOLDER"),
                                                    this.LeftFolder);
            // A null or empty result from the browse dialog leaves the current folder unchanged.
            if (!string.IsNullOrEmpty(folder))
            {
                this.LeftFolder = folder;
            }
        }

        private void OnBrowseRight(object obj)
        {
            string folder = PathHelper.BrowseFolder(ResourceProvider.LoadString("IDS_CHOOSE_RIGHT_FOLDER"),
                                                   this.RightFolder);
            if (!string.IsNullOrEmpty(folder))
            {
                this.RightFolder = folder;
            }
        }

        /// <summary>
        /// CanGoForward becomes true only when both error texts are empty.
        /// </summary>
        private bool CheckCanGoForward()
        {
            if (string.IsNullOrEmpty(this.LeftErrorText) && string.IsNullOrEmpty(this.RightErrorText))
            {
                this.CanGoForward = true;
            }
            else
            {
                this.CanGoForward = false;
            }
            return true;
        }

        private bool canGoBack = false;
        public bool CanGoBack
        {
            get
            {
                return this.canGoBack;
            }
            set
            {
                this.canGoBack = value;
                this.RaisePropertyChanged("CanGoBack");
            }
        }
        private bool canGoForward = false;
        public bool CanGoForward
        {
            get
            {
                return this.canGoForward;
            }
            set
            {
                this.canGoForward = value;
                this.RaisePropertyChanged("CanGoForward");
            }
        }
        #endregion

        #region IViewInfo Members

        public string ViewName
        {
            get { return "BackupSourcesView"; }
        }

        public string ViewDescripton
        {
            get
        {
            return ResourceProvider.LoadString("IDS_SELECT_SYNC_FOLDERS");
        }
        }

        public ImageSource Icon
        {
            get { return ResourceProvider.LoadImageSource("IMG_BACKUP_STEPSYNC"); }
        }

        /// <summary>
        /// Fixed context values reported to tracking. Only ContextOperationLevelThree and
        /// ExtraMessage change, through the folder and sync-type setters.
        /// </summary>
        public int ContextOperationLevelOne
        {
            get { return 4; }
        }
        public int ContextOperationLevelTwo
        {
            get { return 1; }
        }
        private int contextOperationLevelThree;
        public int ContextOperationLevelThree
        {
            get { return contextOperationLevelThree; }
        }
        public int ContextOperationLevelFour
        {
            get { return 0; }
        }
        public int ContextScreen
        {
            get { return 1; }
        }
        public int ContextError
        {
            get { return 0; }
        }
        string extraMessage = string.Empty;
        public string ExtraMessage
        {
            get
            {
                return extraMessage;
            }
        }
        public string ErrorMessage
        {
            get { return string.Empty; }
        }

        #endregion

        #region INavigationAware Members

        /// <summary>
        /// Returning true lets the region reuse an existing instance of this view when navigating
        /// to it, instead of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Stores the parameters that UpdateDataFromSyncJob, SaveData and IsAllowToNext read.
            // It has to run before Loaded reloads the data.
            this.ComplexParamObject = NavigationExtensions.GetNavigationParameters(navigationContext);
            this.navigationJournal = navigationContext.NavigationService.Journal;
            CanGoBack = true;
            // The initial forward state comes from the journal. Later folder changes recompute it
            // from the error texts.
            this.CanGoForward = this.navigationJournal != null && this.navigationJournal.CanGoForward;
        }

        #endregion

        #region UpdateData
        /// <summary>
        /// SyncOption must already be non-null here, unlike in SaveData, which creates it. Both
        /// folder setters always send a tracking snapshot and SelectSyncType sends one only on a
        /// change, so loading sends two or three.
        /// </summary>
        private void UpdateDataFromSyncJob()
        {
            var syncNaviInfo = this.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as SyncNaviInfo;
            this.LeftFolder = syncNaviInfo.TempJob.LeftPath;
            this.RightFolder = syncNaviInfo.TempJob.RightPath;
            this.SelectSyncType = syncNaviInfo.TempJob.SyncOption.SyncType;
        }
        #endregion

        #region ICleanup Support
        public void Cleanup()
        {
            this.Cleanup(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only sets the flag, because this view model holds nothing else to release.
        /// GC.SuppressFinalize in Cleanup keeps the finalizer from running after an explicit call.
        /// </summary>
        protected virtual void Cleanup(bool isCleanup)
        {
            if (this._alreadyDisposed)
            {
                return;
            }

            this._alreadyDisposed = true;
        }

        ~SyncFoldersSelectViewModel()
        {
            this.Cleanup(false);
        }

        private bool _alreadyDisposed = false;
        #endregion
    }
}
