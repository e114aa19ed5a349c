/*
 * Drives the sync job list page. On each Loaded it announces itself as the current view, drops
 * leftover sync setup views from MainRegion, rebuilds one row view model per job from the
 * manager's sorted sync list, and subscribes to date events. Unloaded reverses this: it disposes
 * every row, clears the list and unsubscribes. The page commands take a row view model as
 * parameter. Create navigates to folder selection with fresh jobs, delete asks for confirmation
 * before removing the job and its row, and the others show errors or toggle activation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using BIUCore.Enum;
using BIUCore.Event;
using BIUCore.Models;
using BIUCore.Task;
using BackItUp.Infrastructure;
using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Interface;
using BackItUp.Infrastructure.Navigation;
using BackItUp.Infrastructure.EllemexAPIWrapper;
using BackItUp.Infrastructure.UIController.Enum;
using BackItUp.Infrastructure.UIController.Model;
using BackItUp.Infrastructure.ViewFactory.FormFactory;
using BackItUp.Modules.Sync.Model;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using BackItUp.NLogger;
using BackItUp.Theme;
using BIUCore.Error;
using Utilities.Common;

namespace BackItUp.Modules.Sync
{
    /// <summary>
    /// NonShared makes MEF build a new instance for each import, so each SyncView gets its own view
    /// model.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SyncViewModel : ViewModelBase, IViewInfo, System.IDisposable
    {
        private ObservableCollection<SyncJobListItemViewModel> _syncJobListItemList = new ObservableCollection<SyncJobListItemViewModel>();

        /// <summary>
        /// Only Dispose reads and sets this flag.
        /// </summary>
        bool _alreadyDisposed; // aleady disposed flag


        [Import]
        public IRegionManager RegionManager { get; set; }
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// The setter raises no change notification, so bound views keep showing the earlier
        /// collection if it is replaced.
        /// </summary>
        public ObservableCollection<SyncJobListItemViewModel> SyncJobListItemList
        {
            get
            {
                return this._syncJobListItemList;
            }

            set
            {
                this._syncJobListItemList = value;
            }
        }

        public ICommand CreateSyncJobCommand { get; private set; }
        public ICommand DeleteJobCommand { get; private set; }
        public ICommand ShowErrorCommand { get; private set; }
        public ICommand ToggleStatusCommand { get; private set; }

        [ImportingConstructor]
        public SyncViewModel(IEventAggregator eventAggregator)
        {
            if (eventAggregator == null)
                throw new ArgumentNullException("eventAggregator");

            this.EventAggregator = eventAggregator;
            this.CreateSyncJobCommand = new DelegateCommand<object>(this.OnCreateSyncJob, base.CanExcute);
            this.DeleteJobCommand = new DelegateCommand<object>(this.OnDelete, base.CanExcute);
            this.ShowErrorCommand = new DelegateCommand<object>(this.OnShowError, base.CanExcute);
            this.ToggleStatusCommand = new DelegateCommand<object>(this.OnToggleStatus, base.CanExcute);
        }

        public override void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);

            // The event payload is this instance, which carries the IViewInfo name and description
            // below.
            EventAggregator.GetEvent<CurrentViewUpdatedEvent>().Publish(this);
            // Returning to the list discards any sync option or folder-select view left in
            // MainRegion.
            ViewController.Instance.RemoveView("MainRegion", "SyncOptionView");
            ViewController.Instance.RemoveView("MainRegion", "SyncFoldersSelectView");

            // The rows are rebuilt on every load, so they reflect the manager's current job list
            // and order.
            InitSyncJobList();

            DateEvent.SharedInstance.addEventHandler(new EventHandler(this.DateEventHandler));
        }

        public override void Unloaded(object sender, RoutedEventArgs e)
        {
            base.Unloaded(sender, e);

            // Each row is disposed before the list is cleared so its JobStatus subscription is
            // removed.
            foreach (SyncJobListItemViewModel sl in this.SyncJobListItemList)
            {
                sl.Unloaded(sender, e);
                sl.Dispose();
            }

            this.SyncJobListItemList.Clear();

            DateEvent.SharedInstance.removeEventHandler(new EventHandler(this.DateEventHandler));
        }

        private void InitSyncJobList()
        {
            // Clearing first keeps repeated loads from duplicating rows.
            this.SyncJobListItemList.Clear();

            foreach (SyncJob jobData in BIUCore.DataManager.UIJobManagerInstance.SortedSyncJobList)
            {
                SyncJobListItemViewModel itemViewModel = new SyncJobListItemViewModel(jobData, this.EventAggregator);
                // Rows are created with new rather than by MEF, so the region manager is passed on
                // by hand.
                itemViewModel.RegionManager = RegionManager;
                this.SyncJobListItemList.Add(itemViewModel);
            }
        }

        #region IViewInfo Members

        public string ViewName
        {
            get
            {
                return "SyncView";
            }
        }

        public string ViewDescripton
        {
            get
            {
                // The description is a localized resource string, looked up on every read.
                return ResourceProvider.LoadString("IDS_SYNC_JOBS");
            }
        }

        public ImageSource Icon
        {
            get
            {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// The folder-select view is added to MainRegion under the same name that the relative URI
        /// then navigates to. IsCreateNew is set, and OriginalJob and TempJob are two separately
        /// created sync jobs, passed to the target under the navigation parameter key.
        /// </summary>
        private void OnCreateSyncJob(object parameter)
        {
            IRegion mainRegion = this.RegionManager.Regions["MainRegion"];
            ViewController.Instance.AddView("MainRegion", "SyncFoldersSelectView", typeof(SyncFoldersSelectView));
            Uri viewUri = new Uri("SyncFoldersSelectView", UriKind.Relative);

            NavigationParameters parameters = new NavigationParameters();
            SyncNaviInfo naviInfo = new SyncNaviInfo();
            naviInfo.IsCreateNew = true;
            naviInfo.OriginalJob = Job.CreateNewJob(JobType.Sync) as SyncJob;
            naviInfo.TempJob = Job.CreateNewJob(JobType.Sync) as SyncJob;
            parameters.Add(StringConstant.PARAM_KEY_BACKUP_JOBUTILITY, naviInfo);

            mainRegion.RequestNavigate(viewUri, parameters);
        }

        /// <summary>
        /// Only a true dialog result deletes. False or null leaves the job and its row untouched.
        /// </summary>
        private void OnDelete(object obj)
        {
            SyncJobListItemViewModel viewItem = obj as SyncJobListItemViewModel;
            SyncJob jobData = viewItem.SyncJob;

            bool isKeepBackups = true;
            bool? dlgResult = ShowDeleteJobTaskDialog(jobData, out isKeepBackups);
            if(dlgResult != true)
                return;

            // The job is deleted through the manager first, and only then is the row removed from
            // the list.
            BIUCore.DataManager.UIJobManagerInstance.DeleteSyncJob(jobData);
            this.OnAfterJobDeleted(viewItem);
        }

        private void OnShowError(object obj)
        {
            SyncJobListItemViewModel itemViewModel = obj as SyncJobListItemViewModel;

            if (itemViewModel == null)
                return;

            SyncJob jobData = itemViewModel.SyncJob;

            if (jobData == null)
                return;

            // ShowDialog is modal, so this call blocks until the error dialog closes.
            BackItUp.Theme.CustomControl.ActionResultDialog dlg = new Theme.CustomControl.ActionResultDialog(jobData, false);
            dlg.ShowDialog();
        }

        /// <summary>
        /// Same toggle as the row's own command, but the parameter is the row view model instead of
        /// a Button.
        /// </summary>
        private void OnToggleStatus(object obj)
        {
            SyncJobListItemViewModel itemVM = obj as SyncJobListItemViewModel;
            if (itemVM == null)
                return;

            SyncJob job = itemVM.SyncJob;
            if (job == null)
                return;

            if (job.IsActived)
                BIUCore.DataManager.UIJobManagerInstance.DeactiveJob(job);
            else
                BIUCore.DataManager.UIJobManagerInstance.ActiveJob(job);
        }
        #region Action Methods

        /// <summary>
        /// Throws for a null job. The job name is formatted into the localized confirmation text,
        /// and isKeepBackups is always set to true before the dialog opens.
        /// </summary>
        private static bool? ShowDeleteJobTaskDialog(SyncJob jobData, out bool isKeepBackups)
        {
            if (null == jobData)
            {
                throw new ArgumentNullException("Can't be null for ShowDeleteJobTaskDialog");
            }

            string caption = ResourceProvider.LoadString("IDS_CONFIRM_PLEASE");
            string mainInstruction = null;
            mainInstruction = string.Format(ResourceProvider.LoadString("IDS_CONFIRM_DELETE_SYNC_JOB_DESC"), jobData.JobName);

            string btCaption1 = ResourceProvider.LoadString("IDS_DELETEJOB_YES");
            string btCaption2 = ResourceProvider.LoadString("IDS_DELETEJOB_NO");

            isKeepBackups = true;

            return TaskDialogHelper.ShowTaskDialog(caption, mainInstruction, btCaption1, btCaption2, string.Empty);
        }

        /// <summary>
        /// Called off the UI thread, it re-invokes itself synchronously through the dispatcher, so
        /// the collection is only changed on the thread that owns it. Without a running Application
        /// nothing is removed.
        /// </summary>
        private void OnAfterJobDeleted(SyncJobListItemViewModel viewItem)
        {
            if (Application.Current == null)
                return;

            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(new Action<SyncJobListItemViewModel>(this.OnAfterJobDeleted), viewItem);
                return;
            }

            this.SyncJobListItemList.Remove(viewItem);
        }

        /// <summary>
        /// Only DateEventArgs trigger work; each job in the manager's sorted backup job list then
        /// has its status refreshed.
        /// </summary>
        private void DateEventHandler(object sender, EventArgs e)
        {
            LogHelper.UILogger.DebugFormat("DateEventHandler");
            if (e is DateEventArgs)
            {
                foreach (BackupJob job in BIUCore.DataManager.UIJobManagerInstance.SortedBackupJobList)
                {
                    job.JobStatus.RefreshState();
                }
            }
        }

        #endregion // Action Methods
        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Protected implementation of Dispose pattern.
        /// </summary>
        /// <param name="isDisposing"> Dispose flag </param>
        protected virtual void Dispose(bool isDisposing)
        {
            // Disposal only sets the flag; rows are released in Unloaded instead.
            if (_alreadyDisposed)
                return;

            _alreadyDisposed = true;
        }

        /// <summary>
        /// Destructor to call Dispose(false)
        /// </summary>
        ~SyncViewModel()  // finalizer
        {
            this.Dispose(false);
        }

        #endregion
    }
}
