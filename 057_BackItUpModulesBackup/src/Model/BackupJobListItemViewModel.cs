/*
 * Wraps one BackupJob as a row on the jobs home page, mirroring its JobStatus into bindable
 * properties and exposing four row commands. The constructor subscribes to
 * JobStatus.PropertyChanged, sets the initial progress-panel visibility, asks the status to
 * refresh, computes the error visibility and only then creates the commands. From then on
 * JobStatus_PropertyChanged keeps IsProgressBarPanelVisible, ErrorVisibility, JobProgress and
 * JobProgressDescription in step, and IsRunning and IsDeleteJobEnabled are derived from the
 * panel's visibility. The command handlers take the job from the clicked Button's DataContext and
 * pass it to the job manager, JobUtility or region navigation. Dispose removes the status
 * subscription, so a row that is dropped must be disposed to stop following its job.
 */
using BackItUp.Infrastructure;
using BackItUp.Infrastructure.CommonUtility;
using BackItUp.Infrastructure.Extensions;
using BackItUp.Infrastructure.Interface;
using BackItUp.Infrastructure.Limitation;
using BackItUp.Infrastructure.Models;
using BackItUp.Infrastructure.Navigation;
using static BIUCore.DataManager;
using BIUCore.Models;
using BIUCore.Error;
using BackItUp.NLogger;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Utilities.Common;
using BackItUp.Infrastructure.EllemexAPIWrapper;

namespace BackItUp.Modules.Backup.Model
{
    /// <summary>
    /// Used for jobs home page
    /// </summary>
    public class BackupJobListItemViewModel : ViewModelBase, IDisposable
    {
        #region fields

        #region UI 
        /// <summary>
        /// Starts collapsed; the constructor overwrites it from GetIsErrorVisibility once the job
        /// has been stored.
        /// </summary>
        private Visibility errorVisibility = Visibility.Collapsed;
        #endregion

        #region status
        /// <summary>
        /// The wrapped job; every derived property and command reads through it, and its JobStatus
        /// events drive this row.
        /// </summary>
        private BackupJob _backupJob;

        /// <summary>
        /// Cached progress value; zero doubles as "not read yet", see the JobProgress getter.
        /// </summary>
        private int _jobProgress;

        private string _jobProgressDescription;

        /// <summary>
        /// Single source of the running state: Visible means running, and IsRunning and
        /// IsDeleteJobEnabled are computed from it.
        /// </summary>
        private Visibility _isProgressBarPanelVisible = Visibility.Hidden;
        #endregion

        #endregion

        #region Constructor
        public BackupJobListItemViewModel(BackupJob backupJob, IEventAggregator eventAggregator)
        {

            // Only the aggregator is null-checked; backupJob must not be null either, because its
            // JobStatus is dereferenced a few lines below.
            if (eventAggregator == null)
            {
                throw new ArgumentNullException("eventAggregator");
            }

            this.EventAggregator = eventAggregator;

            _backupJob = backupJob;

            // Subscribed before SetJobInitialStatus, so any change raised by its RefreshState call
            // is already handled. The handler ties this row to the status object until Dispose
            // removes it.
            _backupJob.JobStatus.PropertyChanged += new PropertyChangedEventHandler(JobStatus_PropertyChanged);

            SetJobInitialStatus();

            ErrorVisibility = GetIsErrorVisibility();

            // Commands are created last; all four share the same CanExcute predicate.
            InitCommand();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Set by MEF composition, not by the constructor; OnEdit reads it, so it must be filled
        /// before that command runs.
        /// </summary>
        [Import]
        public IRegionManager RegionManager
        {
            get; set;
        }

        public IEventAggregator EventAggregator
        {
            get; set;
        }

        public BackupJob BackupJob
        {
            get
            {
                return _backupJob;
            }
        }

        public string AccountName
        {
            get
            {
                // The localized label, a colon, then the job's online e-mail, with no space
                // between them.
                return ResourceProvider.LoadString("IDS_CLOUD_ACCOUNT") + ":" + BackupJob.Option.OnlineUserEmail;
            }
        }

        public Visibility IsProgressBarPanelVisible
        {
            get { return _isProgressBarPanelVisible; }
            set
            {
                _isProgressBarPanelVisible = value;
                // The two dependent properties have no fields of their own, so their changes are
                // raised here too; without this, bindings to them would keep stale values.
                this.RaisePropertyChanged("IsProgressBarPanelVisible");
                this.RaisePropertyChanged("IsDeleteJobEnabled");
                this.RaisePropertyChanged("IsRunning");
            }
        }

        /// <summary>
        /// Whether job is running.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                // Running is inferred only from the panel: Hidden and Collapsed both count as not
                // running.
                if (Visibility.Visible == IsProgressBarPanelVisible)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsDeleteJobEnabled
        {
            get
            {
                // The inverse of IsRunning, so a job cannot be deleted while its progress panel is
                // shown.
                if (Visibility.Visible == IsProgressBarPanelVisible)
                {
                    return false;
                }

                return true;
            }
        }

        public int JobProgress
        {
            get
            {
                // Zero means "not loaded", so the getter rereads the live status until a nonzero
                // value is cached; a job really at 0% rereads it on every get.
                if (_jobProgress == 0)
                {
                    _jobProgress = _backupJob.JobStatus.Progress;
                }

                return _jobProgress;
            }

            set
            {
                _jobProgress = value;
                this.RaisePropertyChanged("JobProgress");
            }
        }

        public string JobProgressDescription
        {
            get
            {
                // The getter always rebuilds the text and overwrites the field, so a value stored
                // through the setter only lasts until the next read.
                _jobProgressDescription = GetProgressDescription();
                return _jobProgressDescription;
            }

            set
            {
                _jobProgressDescription = value;
                this.RaisePropertyChanged("JobProgressDescription");
            }
        }

        public Visibility ErrorVisibility
        {
            get
            {
                return errorVisibility;
            }
            set
            {
                errorVisibility = value;
                this.RaisePropertyChanged("ErrorVisibility");
            }
        }

        #endregion Properties

        #region Command

        public ICommand ToggleStatusCommand
        {
            get;
            private set;
        }

        public ICommand RunNowCommand
        {
            get;
            private set;
        }

        public ICommand EditCommand
        {
            get;
            private set;
        }

        public ICommand CancelCommand
        {
            get;
            private set;
        }

        #endregion Command

        #region Public methods

        public override void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);
        }

        public override void Unloaded(object sender, RoutedEventArgs e)
        {
            base.Unloaded(sender, e);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Routes JobStatus changes by property name; names that are not listed are ignored.
        /// </summary>
        private void JobStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "UIState":
                    // A UIState change decides the panel and rechecks the job error, so the error
                    // marker follows the job's state changes.
                    if (_backupJob.GetIsJobRealRunning())
                    {
                        IsProgressBarPanelVisible = Visibility.Visible;
                    }
                    else
                    {
                        IsProgressBarPanelVisible = Visibility.Hidden;
                    }

                    ErrorVisibility = GetIsErrorVisibility();

                    break;

                case "Progress":
                case "TotalCount":
                case "FinishedCount":
                case "TotalSize":
                case "RemainingSize":
                case "RemainingTime":
                    // Progress fields are pushed only while TotalCount is positive, so a job that
                    // still reports 0 files keeps the previous progress text on screen.
                    if (_backupJob.JobStatus.TotalCount > 0)
                    {
                        // Setting JobProgress raises its change; the description is then
                        // recomputed, which may also update the cached remaining-time text on
                        // JobStatus.
                        JobProgress = _backupJob.JobStatus.Progress;
                        JobProgressDescription = GetProgressDescription();
                    }

                    break;
            }
        }

        /// <summary>
        /// Visible only when the job has an error object whose code is not NoError; a null job and
        /// a null error both give Collapsed.
        /// </summary>
        private Visibility GetIsErrorVisibility()
        {
            if (null == _backupJob)
            {
                return Visibility.Collapsed;
            }

            JobError err = _backupJob.Error;

            if (null == err)
            {
                return Visibility.Collapsed;
            }
            else
            {
                var retVal = Visibility.Visible;
                if (err.ErrorCode == ErrorCode.NoError)
                {
                    retVal = Visibility.Collapsed;
                }

                return retVal;
            }
        }
        #endregion

        #region private mothods

        private void InitCommand()
        {
            // Each handler expects the clicked Button as its command parameter, not the row
            // itself.
            this.ToggleStatusCommand = new DelegateCommand<object>(OnToggleStatus, CanExcute);
            this.RunNowCommand = new DelegateCommand<object>(OnRunNow, CanExcute);
            this.EditCommand = new DelegateCommand<object>(OnEdit, CanExcute);
            this.CancelCommand = new DelegateCommand<object>(OnCancel, CanExcute);
        }

        private void SetJobInitialStatus()
        {
            // Same running rule as the UIState case in JobStatus_PropertyChanged.
            if (_backupJob.GetIsJobRealRunning())
            {
                IsProgressBarPanelVisible = Visibility.Visible;
            }
            else
            {
                IsProgressBarPanelVisible = Visibility.Hidden;
            }

            // Runs after the panel is set; since the constructor has already subscribed,
            // notifications raised here are handled.
            _backupJob.JobStatus.RefreshState();
        }

        /// <summary>
        /// Example for a non-optical job: Progress 40, FinishedCount 4, TotalCount 10 gives "40%, 4
        /// / 10 " plus the plural file string, then optionally ", " and the remaining-time text.
        /// Any exception is logged and the text built so far, possibly empty, is returned.
        /// </summary>
        private string GetProgressDescription()
        {
            string retStr = string.Empty;

            try
            {
                if (_backupJob.JobTarget == JobTarget.OpticalMedia)
                {
                    retStr = _backupJob.GetODDBackupJobProgressDescription();
                }
                else
                {
                    retStr = string.Format(
                        "{0}%, {1} / {2} {3}",
                        _backupJob.JobStatus.Progress,
                        _backupJob.JobStatus.FinishedCount,
                        _backupJob.JobStatus.TotalCount,
                        Utility.GetSingularOrPluralString(_backupJob.JobStatus.TotalCount, "IDS_1_FILE", "IDS_N_FILES"));

                    // RemainingTime is read as a number of seconds.
                    var remaintime = TimeSpan.FromSeconds(_backupJob.JobStatus.RemainingTime);
                    var refreshType = new JobExtension.RefreshFrequencyType();
                    // GetEstimatedTime formats the estimate and reports through refreshType how
                    // often it may change on screen; an empty result means no time part is
                    // appended.
                    var remainingTime = JobExtension.GetEstimatedTime(remaintime, ref refreshType);
                    if (!string.IsNullOrEmpty(remainingTime))
                    {
                        retStr += ", ";
                        // If no refresh is due for this refresh type since
                        // LastEstimatedUpdateTime, the text shown last time is reused instead of
                        // the new estimate.
                        if (!JobExtension.IsNeedRefreshEstimatedTimeOnUI(refreshType, this._backupJob.JobStatus.LastEstimatedUpdateTime))
                        {
                            retStr += this._backupJob.JobStatus.LastEstimatedTimeOnUI;
                        }
                        else
                        {
                            // Timestamp and text are kept on the JobStatus, not on this row, so
                            // the throttling state lives as long as the status object.
                            this._backupJob.JobStatus.LastEstimatedUpdateTime = DateTime.Now;

                            // Rebuilt as the localized prefix, a space, then the new estimate.
                            this._backupJob.JobStatus.LastEstimatedTimeOnUI = ResourceProvider.LoadString("IDS_REMAIN_TIME");
                            this._backupJob.JobStatus.LastEstimatedTimeOnUI += " " + remainingTime;
                            retStr += this._backupJob.JobStatus.LastEstimatedTimeOnUI;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("GetProgressDescription exception", e);
            }

            return retStr;
        }
        #endregion

        #region command methods
        private void OnToggleStatus(object obj)
        {
            // Acts on the job in the Button's DataContext, not on this row's fields; a non-Button
            // parameter or a missing job makes it do nothing.
            var button = obj as Button;
            if (null == button)
            {
                return;
            }

            var d = button.DataContext as BackupJobListItemViewModel;

            if (d != null && d.BackupJob != null)
            {
                // Toggles the job: an active job is deactivated, an inactive one activated.
                if (d.BackupJob.IsActived)
                {
                    UIJobManagerInstance.DeactiveJob(d.BackupJob);
                }
                else
                {
                    UIJobManagerInstance.ActiveJob(d.BackupJob);
                }
            }
        }

        private void OnRunNow(object obj)
        {
            var button = obj as Button;
            if (null == button)
            {
                return;
            }

            var d = button.DataContext as BackupJobListItemViewModel;

            if (d != null && d.BackupJob != null)
            {
                JobUtility.StartOneJobCommand(d.BackupJob);
            }
        }

        private void OnEdit(object obj)
        {
            var button = obj as Button;
            if (null == button)
            {
                return;
            }

            var d = button.DataContext as BackupJobListItemViewModel;
            if (d == null || d.BackupJob == null)
            {
                return;
            }

            // RegionManager must already be imported here, and a region named MainRegion must
            // exist.
            var mainRegion = RegionManager.Regions["MainRegion"];
            // The view is registered under the same name that the relative Uri then navigates to.
            ViewController.Instance.AddView("MainRegion", "BackupSourcesView", typeof(BackupSourcesView));
            var uri = new Uri("BackupSourcesView", UriKind.Relative);

            var navParam = new NavigationParameters();

            var param = new BackupNaviInfo();

            // Marks this as editing an existing job rather than creating one.
            param.IsCreateNew = false;

            // pass the job parameter
            param.OriginalJob = d.BackupJob;
            // A new BackupJob travels alongside the original; the as-cast yields null if
            // CreateNewJob returns another type.
            param.TempJob = Job.CreateNewJob(JobType.BackupJob) as BackupJob;

            // Both jobs reach the target view as one BackupNaviInfo under a single navigation key.
            navParam.Add(StringConstant.PARAM_KEY_BACKUP_JOBUTILITY, param);
            mainRegion.RequestNavigate(uri, navParam);
        }

        private void OnCancel(object obj)
        {
            var button = obj as Button;
            if (null == button)
            {
                return;
            }

            var d = button.DataContext as BackupJobListItemViewModel;

            if (d != null && d.BackupJob != null)
            {
                // The job type is mapped to a four-item tuple that seeds the tracking record; the
                // remaining fields are zeros and empty strings.
                var noUseResult = JobUtility.JobTypeToEllemexGuideCancelOperation(d.BackupJob.Type);
                var backupJobTracking = new EllemexGuideTracking(noUseResult.Item1, noUseResult.Item2,
                    noUseResult.Item3, noUseResult.Item4, 0, 0, string.Empty, string.Empty);

                // The tracking record is built before stopping and captured by the callback, so it
                // is sent only when ForceStop invokes that callback.
                UIJobManagerInstance.ForceStop(d.BackupJob, () =>
                {
                    // Send tracking after job complete
                    EllemexGuideHelper.SendEllemexGuideTracking(backupJobTracking);
                });
            }
        }
        #endregion

        #region IDispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The finalizer path touches nothing; only an explicit Dispose unsubscribes from
            // JobStatus.
            if (!disposing)
            {
                return;
            }

            // Detaches the handler added in the constructor; after this the row no longer follows
            // status changes.
            _backupJob.JobStatus.PropertyChanged -= JobStatus_PropertyChanged;
        }

        ~BackupJobListItemViewModel()
        {
            Dispose(false);
        }

        #endregion IDispose
    }
}
