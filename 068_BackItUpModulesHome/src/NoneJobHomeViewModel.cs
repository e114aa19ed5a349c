/*
 * Backs the home screen shown when there are no jobs, with commands to create a backup or mobile
 * job, restore, and upgrade the account, each forwarding to ViewController. On the first load it
 * asks MigrationManager whether migration is needed; if so, it shows the migration dialog and then
 * requests the home view again. Upgrade availability follows the cloud account: it is recomputed
 * on every load and on cloud notifications while this is the current view. The Notify subscription
 * made in the constructor is released only by Dispose.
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
using BackItUp.NLogger;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Utilities;
using Utilities.Common;
using Utilities.Extensions;
using EnumerableExtensions = Utilities.Extensions.EnumerableExtensions;

namespace BackItUp.Modules.Home
{
    /// <summary>
    /// Shared MEF part, so one instance and one isFirstEnter flag serve every load of the view.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class NoneJobHomeViewModel : ViewModelBase, IViewInfo, IEllemexGuideTracking, INavigationAware, IDisposable
    {
        /// <summary>
        /// True until the first Loaded runs, which limits the migration check to once per instance.
        /// </summary>
        private bool isFirstEnter;

        /// <summary>
        /// Property import is filled after construction, so the aggregator is first used in Loaded
        /// and never in the constructor.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        private bool isUpgradeEnabled;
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

        private bool isToolsEnabled;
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

        public ICommand CreateJobCommand { get; private set; }
        public ICommand UpgradeCommand { get; private set; }
        public ICommand RestoreCommand { get; private set; }
        public ICommand CreateMobileJobCommand { get; private set; }

        [ImportingConstructor]
        public NoneJobHomeViewModel()
        {
            isFirstEnter = true;
            // Both start enabled; Loaded then sets upgrade availability from the account.
            isUpgradeEnabled = true;
            isToolsEnabled = true;

            CreateJobCommand = new DelegateCommand<object>(OnBackup, CanExcute);
            UpgradeCommand = new DelegateCommand<object>(OnUpgrade, CanExcute);
            RestoreCommand = new DelegateCommand<object>(OnRestore, CanExcute);
            CreateMobileJobCommand = new DelegateCommand<object>(OnCreateMobileJob, CanExcute);

            //监听账户的信息
            BIUCore.DataManager.MyCloudInstance.Notify += OnCloudNotify;
        }

        public override void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);

            //publish the current view is loaded
            EventAggregator.GetEvent<CurrentViewUpdatedEvent>().Publish(this);

            // Migration is offered only on the first load and only when MigrationManager reports
            // it is needed; later loads skip the check.
            if (isFirstEnter
                && MigrationManager.IsNeedMigration())
            {
                OnDataMigration();
            }
            // Cleared whether or not migration ran, so the check never repeats for this instance.
            isFirstEnter = false;

            IsUpgradeEnabled = !BIUCore.DataManager.MyCloudInstance.IsUnlimitedAccount;
        }

        public override void Unloaded(object sender, RoutedEventArgs e)
        {
            base.Unloaded(sender, e);
        }


        /// <summary>
        /// Once the modal migration dialog closes, navigation to the home view is requested again;
        /// an exception from setting the owner, showing the dialog or navigating is logged and not
        /// rethrown.
        /// </summary>
        private void OnDataMigration()
        {
            DataMigrationView view = new DataMigrationView();
            try
            {
                view.Owner = Application.Current.MainWindow;
                view.ShowDialog();

                ViewController.Instance.GotoHomeView(null);
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("OnDataMigration Exception:", ex);
            }
        }

        private void OnBackup(object obj)
        {
            ViewController.Instance.GotoBackupTypeSelectionViewEX(null, null);
        }

        private void OnUpgrade(object parameter)
        {
            NavigateToIAM();
        }

        private void NavigateToIAM()
        {
            UpgradeSettingInfo settingInfo = new UpgradeSettingInfo() { Creator = UpgradeSettingInfo.JobCreator.None, Target = JobTarget.ToDisk };
            ViewController.Instance.GotoAccountUpgradeView(settingInfo, true);
        }

        /// <summary>
        /// Ignores the command parameter and passes whatever GetSelectedBackupJobByID returns, null
        /// included, to GotoRestoreSourcesView.
        /// </summary>
        private void OnRestore(object parameter)
        {
            BackupJob selectedJob = JobUtility.GetSelectedBackupJobByID();

            ViewController.Instance.GotoRestoreSourcesView(selectedJob, null);
        }

        private void OnCreateMobileJob(object obj)
        {
            ViewController.Instance.GotoMobileBackupView(obj);
        }

        /// <summary>
        /// When called off the UI thread, it re-posts itself to the dispatcher with the same
        /// arguments. It updates upgrade availability only while this is ViewController's current
        /// view.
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
            get { return "NoneJobHomeView"; }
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
        /// Fixed IViewInfo context values; unlike HomeViewModel, ContextOperationLevelTwo here is a
        /// constant 0.
        /// </summary>
        public int ContextOperationLevelOne
        {
            get { return 2; }
        }

        public int ContextOperationLevelTwo
        {
            get { return 0; }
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
        /// Navigation parameters are not read by this view model.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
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
        /// Detaches the cloud Notify handler only on an explicit Dispose, not from the finalizer;
        /// the flag makes every later call return at once.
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

        ~NoneJobHomeViewModel()
        {
            Dispose(false);
        }

        #endregion
    }
}
