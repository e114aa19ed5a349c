/*
 * Drives the home screen when jobs exist. It wraps UIJobController's shared job list in a sorted
 * collection view, keeps one job selected, and switches the action area between a backup and a
 * mobile action view as the selection changes. The selected job ID travels through the cached
 * AppSettings value "SelectedJobID": SetSelectedJob reads it, UIJobs_CurrentChanged writes it, and
 * Instance_JobListModified clears it when that job is removed. Loaded adds three aggregator
 * subscriptions and Unloaded removes them, while the cloud Notify handler stays attached from
 * construction until Dispose. The commands forward to ViewController for the backup, upgrade,
 * restore and mobile screens.
 */
using BIUCore;
using BIUCore.Cloud;
using BIUCore.Event;
using BIUCore.Migration;
using BIUCore.Models;
using BackItUp.Infrastructure;
using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Interface;
using BackItUp.Infrastructure.Models;
using BackItUp.Infrastructure.Navigation;
using BackItUp.Infrastructure.CommonUtility;
using BackItUp.Modules.Home.Dialog;
using BackItUp.Modules.Home.RegionVIews;
using BackItUp.NLogger;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Utilities;
using Utilities.Common;
using Utilities.Extensions;
using Extension = Utilities.Extensions.Extension;
using EnumerableExtensions = Utilities.Extensions.EnumerableExtensions;

namespace BackItUp.Modules.Home
{
    /// <summary>
    /// Exported as a shared MEF part, so the container hands out one instance, and the
    /// subscriptions made in the constructor persist across every load of the view.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class HomeViewModel : ViewModelBase, IViewInfo, IEllemexGuideTracking, INavigationAware, IDisposable
    {
        /// <summary>
        /// Backs IsRestoreEnabled; only UIJobs_CurrentChanged sets it, and it is true only when the
        /// current job's type is Backup.
        /// </summary>
        private bool isRestoreEnabled;
        private int contextOperationLevelTwo;

        /// <summary>
        /// Sorted view over UIJobController.Instance.UiJobs; its CurrentItem is the selected job,
        /// and every change of it runs UIJobs_CurrentChanged.
        /// </summary>
        public ICollectionView UIJobs { get; private set; }
        public IRegionManager RegionManager { get; set; }
        /// <summary>
        /// Region manager from the action view registrations; UIJobs_CurrentChanged navigates
        /// HomeActionRegion through it and skips navigation while it is null.
        /// </summary>
        private IRegionManager actionRegionManager { get; set; }

        public IEventAggregator EventAggregator { get; set; }

        private bool isUpgradeEnabled = true;
        public bool IsUpgradeEnabled
        {
            get
            {
                return isUpgradeEnabled;
            }
            set
            {
                isUpgradeEnabled = value;
                RaisePropertyChanged("IsUpgradeEnabled");
            }
        }

        public bool IsRestoreEnabled
        {
            get
            {
                return isRestoreEnabled;
            }
            set
            {
                isRestoreEnabled = value;
                RaisePropertyChanged("IsRestoreEnabled");
            }
        }

        private bool isToolsEnabled = true;
        public bool IsToolsEnabled
        {
            get
            {
                return isToolsEnabled;
            }
            set
            {
                isToolsEnabled = value;
                RaisePropertyChanged("IsToolsEnabled");
            }
        }

        public ICommand AddBackupCommand { get; private set; }
        public ICommand UpgradeCommand { get; private set; }
        public ICommand RestoreCommand { get; private set; }
        public ICommand CreateMobileJobCommand { get; private set; }

        [ImportingConstructor]
        public HomeViewModel(IEventAggregator eventAggregator, IRegionManager regionManager)
        {
            // Only the aggregator is checked here, because Loaded, Unloaded and the view-loaded
            // publish all depend on it.
            if (eventAggregator == null)
            {
                throw new ArgumentNullException("eventAggregator");
            }

            this.EventAggregator = eventAggregator;
            this.RegionManager = regionManager;

            InitCommands();

            // Attached for the lifetime of this instance; each add or remove in the job list
            // re-runs selection through Instance_JobListModified.
            UIJobController.Instance.JobListModified += new JobListModifiedEventHandler(Instance_JobListModified);
            UIJobs = new ListCollectionView(UIJobController.Instance.UiJobs);
            // Ascending CreationDate puts the oldest job first, and that is the job
            // MoveCurrentToFirst falls back to in SetSelectedJob.
            UIJobs.SortDescriptions.Add(new SortDescription("CreationDate", ListSortDirection.Ascending));
            UIJobs.CurrentChanged += UIJobs_CurrentChanged;

            // Both action views go into HomeActionRegion, and UIJobs_CurrentChanged chooses which
            // one is shown by navigating to its name.
            actionRegionManager = RegionManager.RegisterViewWithRegion("HomeActionRegion", typeof(HomeBackupActionView));

            actionRegionManager = RegionManager.RegisterViewWithRegion("HomeActionRegion", typeof(HomeMobileActionView));
            
            // to solve the selected job cached is not up-to-date,
            // since the modifed job just dose not on UI yet default at the time
            // the other view is loaded
            string id = AppSettings.Instance.GetString("SelectedJobID", string.Empty).ToString();
            // Copies the value from GetString into the cached "SelectedJobID", which every later
            // read and write in this class uses.
            AppSettings.Instance.SetCachedSetting("SelectedJobID", id);

            // Removed only in Dispose(true).
            DataManager.MyCloudInstance.Notify += OnCloudNotify;
        }

        /// <summary>
        /// Called from the view's Loaded event. It announces this view model as the current view,
        /// subscribes three events on the UI thread, refreshes upgrade availability and then
        /// reselects a job.
        /// </summary>
        public override void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);

            //publish the current view is loaded
            EventAggregator.GetEvent<CurrentViewUpdatedEvent>().Publish(this);

            //subscribe the update job sources event
            EventAggregator.GetEvent<UpdateJobSourcesEvent>().Subscribe(this.OnJobSourcesUpdated, ThreadOption.UIThread);
            EventAggregator.GetEvent<UIJobActionEvent>().Subscribe(OnUIJobItemAction, ThreadOption.UIThread);
            EventAggregator.GetEvent<JobDetailEvent>().Subscribe(OnJobDetail, ThreadOption.UIThread);

            // Upgrade is offered only to accounts that are not unlimited; OnCloudNotify keeps the
            // value current after this.
            IsUpgradeEnabled = !BIUCore.DataManager.MyCloudInstance.IsUnlimitedAccount;

            SetSelectedJob();
        }

        /// <summary>
        /// Removes exactly the three subscriptions made in Loaded, so repeated load and unload
        /// cycles do not stack handlers.
        /// </summary>
        public override void Unloaded(object sender, RoutedEventArgs e)
        {
            EventAggregator.GetEvent<UpdateJobSourcesEvent>().Unsubscribe(this.OnJobSourcesUpdated);
            EventAggregator.GetEvent<UIJobActionEvent>().Unsubscribe(this.OnUIJobItemAction);
            EventAggregator.GetEvent<JobDetailEvent>().Unsubscribe(this.OnJobDetail);

            base.Unloaded(sender, e);
        }

        /// <summary>
        /// Selects the job named by a UIJobActionEvent. Items that are not in this view are
        /// ignored, so the selection never moves to a foreign object.
        /// </summary>
        private void OnUIJobItemAction(UIJobActionEventArgs args)
        {
            if (args == null || args.UIJobItem == null)
            {
                return;
            }

            if (UIJobs.Contains(args.UIJobItem))
            {
                UIJobs.MoveCurrentTo(args.UIJobItem);
            }
        }

        private void OnJobDetail(JobDetailEventArgs args)
        {
            // InnerJobUtility is required because the Restore branch passes it on to
            // RestoreCommand.
            if (Extension.IsNull(args) || Extension.IsNull(args.UIJobItem) || Extension.IsNull(args.UIJobItem.InnerJobUtility))
            {
                return;
            }

            JobDetailWindow window = new JobDetailWindow(Application.Current?.MainWindow, args.UIJobItem);
            // ShowDialog blocks until the detail window closes, so Action holds the user's choice
            // when it is read; any action other than Restore or Edit does nothing.
            window.ShowDialog();
            switch (window.Action)
            {
                case JobDetailWindow.JobDetailAction.Restore:
                    // OnRestore receives the job object and returns without navigating unless it
                    // is a BackupJob.
                    RestoreCommand.Execute(args.UIJobItem.InnerJobUtility);
                    break;
                case JobDetailWindow.JobDetailAction.Edit:
                    args.UIJobItem.EditCommand.Execute(null);
                    break;
            }
            return;
        }

        private void Instance_JobListModified(object sender, JobListModifiedEventArgs e)
        {
            //remove the cache
            if (e.Type == JobListModifiedEventArgs.ModifyType.Remove
                && string.Compare(AppSettings.Instance.GetCachedSetting("SelectedJobID", string.Empty).ToString(), e.ModifiedJobID, true) == 0)
            {
                // Clearing the cache when the selected job is removed makes SetSelectedJob fall
                // back to the default backup job. The ID match above ignores case, so removing
                // "AB12" clears a cached "ab12".
                AppSettings.Instance.SetCachedSetting("SelectedJobID", string.Empty);
            }

            SetSelectedJob();

            // When no jobs are left, this asks ViewController for the home view with no
            // parameters.
            if (UIJobController.Instance.UiJobs.Count == 0)
            {
                ViewController.Instance.GotoHomeView(null);
            }
        }

        /// <summary>
        /// Picks the current job in this order: a modified job from the navigation parameters, then
        /// the cached ID, then the default backup job when no ID is cached, then the first job by
        /// creation date. Example: a cached "ab12" selects the job with ID "AB12", because the
        /// compare ignores case; if no job has that ID and at least one job exists, the oldest job
        /// is selected.
        /// </summary>
        private void SetSelectedJob()
        {
            string selectJobID = string.Empty;

            if (ComplexParamObject != null)
            {
                // ComplexParamObject is filled in OnNavigatedTo; a Job under
                // PARAM_KEY_HOME_MODIFIEDJOB overrides the cached selection by replacing the
                // cached ID.
                Job modifiedJob = ComplexParamObject[StringConstant.PARAM_KEY_HOME_MODIFIEDJOB] as Job;
                if (modifiedJob != null)
                {
                    AppSettings.Instance.SetCachedSetting("SelectedJobID", modifiedJob.JobID);
                }
            }

            selectJobID = AppSettings.Instance.GetCachedSetting("SelectedJobID", string.Empty).ToString();

            bool findJob = false;
            foreach (var uiJob in UIJobController.Instance.UiJobs)
            {
                // Jobs without InnerJobUtility are skipped, since UIJobs_CurrentChanged reads the
                // job type from it.
                if (uiJob.InnerJobUtility == null)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(selectJobID))
                {
                    if (DataManager.UIJobManagerInstance.DefaultBackupJob == uiJob.InnerJobUtility)
                    {
                        UIJobs.MoveCurrentTo(uiJob);
                        findJob = true;
                        break;
                    }
                }
                else
                {
                    if (string.Compare(uiJob.ID, selectJobID, true) == 0)
                    {
                        UIJobs.MoveCurrentTo(uiJob);
                        findJob = true;
                        break;
                    }
                }
            }

            if (!findJob && UIJobController.Instance.UiJobs.Count > 0)
            {
                UIJobs.MoveCurrentToFirst();
            }

            // Refresh re-applies the CreationDate sort to the current contents of UiJobs.
            UIJobs.Refresh();
        }

        private void UIJobs_CurrentChanged(object sender, EventArgs e)
        {
            UIJobItem selectedJob = UIJobs.CurrentItem as UIJobItem;

            if (selectedJob == null)
            {
                // With nothing selected the cached ID is left unchanged, so a later SetSelectedJob
                // can restore the previous choice.
                IsRestoreEnabled = false;
                return;
            }

            //cache current jobID
            UIJobController.Instance.SetSelectedJob(selectedJob);
            // Keeping the cache in step with the user's choice lets the next SetSelectedJob
            // reselect the same job.
            AppSettings.Instance.SetCachedSetting("SelectedJobID", selectedJob.ID);

            if (actionRegionManager != null && selectedJob != null)
            {
                // Mobile jobs get the mobile action view, with no parameters and with restore
                // disabled.
                if (selectedJob.InnerJobUtility.Type == JobType.Mobile)
                {
                    IsRestoreEnabled = false;
                    actionRegionManager.RequestNavigate("HomeActionRegion", new Uri("HomeMobileActionView", UriKind.Relative));
                    return;
                }
                if (selectedJob.InnerJobUtility.Type == JobType.Backup)
                {
                    IsRestoreEnabled = true;
                }
                else
                {
                    IsRestoreEnabled = false;
                }

                // The backup action view receives the selected UIJobItem under
                // PARAM_KEY_HOME_SELECTEDUIJOB. This path covers Backup and every other non-Mobile
                // type.
                NavigationParameters paramList = new NavigationParameters();
                paramList.Update(StringConstant.PARAM_KEY_HOME_SELECTEDUIJOB, selectedJob);


                actionRegionManager.RequestNavigate("HomeActionRegion", new Uri("HomeBackupActionView", UriKind.Relative), paramList);
            }
        }

        /// <summary>
        /// When called off the UI thread, it re-posts itself through the dispatcher with the same
        /// argument. It stops early while Application.Current is null or while this is not
        /// ViewController's current view.
        /// </summary>
        private void OnJobSourcesUpdated(object obj)
        {
            if (Application.Current == null)
            {
                return;
            }

            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<object>(OnJobSourcesUpdated), obj);
                return;
            }

            if (!this.Equals(ViewController.Instance.CurrentView))
            {
                return;
            }
        }

        /// <summary>
        /// Shows the migration dialog modally over the main window; an exception from setting the
        /// owner or showing the dialog is logged and not rethrown.
        /// </summary>
        private void OnDataMigration()
        {
            DataMigrationView view = new DataMigrationView();
            try
            {
                view.Owner = Application.Current.MainWindow;
                view.ShowDialog();
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("OnDataMigration Exception:", ex);
            }
        }

        /// <summary>
        /// All four commands use CanExcute from the base class as their can-execute check.
        /// </summary>
        private void InitCommands()
        {
            AddBackupCommand = new DelegateCommand<object>(OnAddBackup, CanExcute);
            UpgradeCommand = new DelegateCommand<object>(OnNavigateToIAM, CanExcute);
            RestoreCommand = new DelegateCommand<object>(OnRestore, CanExcute);
            CreateMobileJobCommand = new DelegateCommand<object>(OnCreateMobileJob, CanExcute);
        }

        private void OnAddBackup(object parameter)
        {
            ViewController.Instance.GotoBackupTypeSelectionViewEX(null, null);
        }

        /// <summary>
        /// Opens the account upgrade view with no job creator and a to-disk target.
        /// </summary>
        private void OnNavigateToIAM(object parameter)
        {
            bool isUnlimitedAccount = DataManager.MyCloudInstance.IsUnlimitedAccount;

            UpgradeSettingInfo settingInfo = new UpgradeSettingInfo()
            {
                Creator = UpgradeSettingInfo.JobCreator.None,
                Target = JobTarget.ToDisk,
            };

            ViewController.Instance.GotoAccountUpgradeView(settingInfo, true);
        }

        /// <summary>
        /// With no parameter, the job comes from JobUtility.GetSelectedBackupJobByID. A parameter,
        /// such as the one passed from OnJobDetail, must be a BackupJob, or the method returns
        /// without navigating.
        /// </summary>
        private void OnRestore(object parameter)
        {
            BackupJob selectedJob = null;

            if (parameter.IsNull())
            {
                selectedJob = JobUtility.GetSelectedBackupJobByID();
            }
            else
            {
                selectedJob = parameter as BackupJob;
                if (selectedJob.IsNull())
                {
                    return;
                }
            }

            ViewController.Instance.GotoRestoreSourcesView(selectedJob, null);
        }

        private void OnCreateMobileJob(object obj)
        {
            ViewController.Instance.GotoMobileBackupView(obj);
        }

        private void OnGotoBackupSources(object parameter)
        {
        }

        private void OnGotoRestoreSources(object parameter)
        {
            ViewController.Instance.GotoRestoreSourcesView(parameter, null);
        }

        private void OnMobileBackup(object parameter)
        {
            ViewController.Instance.GotoMobileBackupView(parameter);
        }

        /// <summary>
        /// When called off the UI thread, it re-posts itself to the dispatcher with the same sender
        /// and arguments. It updates upgrade availability only while this view model is
        /// ViewController's current view.
        /// </summary>
        private void OnCloudNotify(object sender, CloudNotifyEventArgs e)
        {
            if (Application.Current == null)
            {
                return;
            }

            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<object, CloudNotifyEventArgs>(OnCloudNotify), sender, e);
                return;
            }

            if (!this.Equals(ViewController.Instance.CurrentView))
            {
                return;
            }
            IsUpgradeEnabled = !BIUCore.DataManager.MyCloudInstance.IsUnlimitedAccount;
        }

        #region IViewInfo Members

        public string ViewName
        {
            get { return "HomeView"; }
        }

        public string ViewDescripton
        {
            get { return Utilities.Common.ResourceProvider.LoadString("IDS_HOME"); }
        }

        public ImageSource Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Fixed context values reported through IViewInfo; ContextOperationLevelOne 2 and
        /// ContextScreen 1 match NoneJobHomeViewModel, while ViewName differs.
        /// </summary>
        public int ContextOperationLevelOne
        {
            get { return 2; }
        }

        public int ContextOperationLevelTwo
        {
            get { return this.contextOperationLevelTwo; }
        }

        public int ContextOperationLevelThree
        {
            get { return 0; }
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

        public string ExtraMessage
        {
            get { return string.Empty; }
        }

        public String ErrorMessage
        {
            get { return string.Empty; }
        }

        #endregion

        #region INaviagtionAware Members

        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation to the view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Stores the navigation parameters for SetSelectedJob, which looks in them for a modified
        /// job.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            ComplexParamObject = navigationContext.GetNavigationParameters();
        }

        #endregion

        #region IDisposable Members

        //To detect redundant calls
        private bool _alreadyDisposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Detaches the cloud Notify handler only on an explicit Dispose, not on the finalizer
        /// path; the flag makes every later call return at once.
        /// </summary>
        protected virtual void Dispose(bool isDispose)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            if (isDispose)
            {
                BIUCore.DataManager.MyCloudInstance.Notify -= OnCloudNotify;
            }

            _alreadyDisposed = true;
        }

        ~HomeViewModel()
        {
            Dispose(false);
        }

        #endregion
    }
}
