/*
 * Runs a data migration on a `BackgroundWorker` that starts when the view loads. The
 * `MigrationManager` start and finish events become a step message and a percentage for the
 * progress bar. `Loaded` creates the manager and hooks its event before starting the worker, so
 * early events are not missed. `Unloaded` unhooks and cancels the manager and drops it. When the
 * worker completes, UI jobs are refreshed and `MigrationCompletedEventHander` is raised.
 */
using System;
using System.ComponentModel;
using System.Windows;
using BackItUp.Infrastructure;
using BackItUp.Infrastructure.EllemexAPIWrapper;
using BackItUp.NLogger;
using BIUCore.Migration;
using Microsoft.Practices.Prism.Commands;
using Utilities.Common;
using BackItUp.Infrastructure.Limitation;
using System.Diagnostics;


namespace BackItUp.Modules.Home
{
    public class DataMigrationViewModel : ViewModelBase
    {
        /// <summary>
        /// Created in `Loaded` and set to null in `Unloaded`; `backgroundWorker_DoWork` skips
        /// migration when it is null.
        /// </summary>
        private MigrationManager _migrationManager;
        private int _completedCount = 0;
        /// <summary>
        /// The step count used for the percentage, matching the "/3" in `_progressMessageFormat`.
        /// </summary>
        readonly int _totalCount = 3;
        private BackgroundWorker _worker = null;

        public event EventHandler MigrationCompletedEventHander;

        #region Constructors

        public DataMigrationViewModel()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Also raises `ProgressPrecent`, because that text is built from this value.
        /// </summary>
        public int ProgressValue
        {
            get { return _progressValue; }
            set
            {
                _progressValue = value;
                RaisePropertyChanged("ProgressValue");
                RaisePropertyChanged("ProgressPrecent");
            }
        }

        /// <summary>
        /// For example, step 2 gives "(2/3) " followed by the loaded jobs string.
        /// </summary>
        private const string _progressMessageFormat = "({0}/3) {1}";
        public string ProgressMessage
        {
            get { return _progressMessage; }
            set
            {
                _progressMessage = value;
                RaisePropertyChanged("ProgressMessage");

            }
        }

        int _progressValue;
        string _progressMessage;

        /// <summary>
        /// For example, 34 gives "34 %".
        /// </summary>
        public string ProgressPrecent
        {
            get
            {
                return string.Format("{0} %", _progressValue);
            }
        }

        #endregion

        #region EventHandlers

        #region RoutedEvent EventHandlers        
        public override void Loaded(object sender, RoutedEventArgs e)
        {
            _migrationManager = new MigrationManager();
            _migrationManager.MigrationEventHandler += _migrationManager_MigrationEventHandler;

            _worker = new BackgroundWorker();
            _worker.WorkerSupportsCancellation = true;
            _worker.DoWork += backgroundWorker_DoWork;
            _worker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
            _worker.RunWorkerAsync();
        }

        /// <summary>
        /// Start events set the message, with `ConfigFile` showing its text without a step number.
        /// Finish events of all four content kinds each add one to `_completedCount`. The
        /// percentage is then recomputed after every event.
        /// </summary>
        void _migrationManager_MigrationEventHandler(object sender, JobMigrationEventArgs e)
        {
            if (null == e)
            {
                return;
            }

            #region Update ProgressBar
            if (e.IsStart)
            {
                switch (e.content)
                {
                    case JobMigrationContent.ScheduleBackup:
                        ProgressMessage = string.Format(_progressMessageFormat, 1, ResourceProvider.LoadString("IDS_MIGRATION_REWORK"));
                        break;
                    case JobMigrationContent.ConfigFile:
                        ProgressMessage = ResourceProvider.LoadString("IDS_CONFIGURATION_UPGRADE_STEP1");
                        break;
                    case JobMigrationContent.Jobs:
                        ProgressMessage = string.Format(_progressMessageFormat, 2, ResourceProvider.LoadString("IDS_MIGRATION_JOBS"));
                        break;
                    case JobMigrationContent.Restorepoints:
                        ProgressMessage = string.Format(_progressMessageFormat, 3, ResourceProvider.LoadString("IDS_MIGRATION_RESTOREPOINTS"));
                        break;
                }
            }
            else
            {
                switch (e.content)
                {
                    case JobMigrationContent.ConfigFile:
                    case JobMigrationContent.Jobs:
                    case JobMigrationContent.Restorepoints:
                    case JobMigrationContent.ScheduleBackup:
                        _completedCount++;
                        break;
                }
            }

            // For example, 1 of 3 gives ceil(33.3) = 34. A count of 0 gives 0, which is raised to
            // 1 so the bar shows movement. Four finishes, counting `ConfigFile` as well as the
            // three numbered steps, give 134, which is capped at 100.
            double ps = Math.Ceiling((double)_completedCount / (double)_totalCount * 100);
            if (ps == 0)
            {
                ps = 1;
            }
            else if (ps > 100)
            {
                ps = 100;
            }
            ProgressValue = (int)ps;
            #endregion
        }

        /// <summary>
        /// Cancels the manager before the worker. `backgroundWorker_DoWork` never reads
        /// `CancellationPending`, so stopping a running migration depends on
        /// `MigrationManager.Cancel`.
        /// </summary>
        public override void Unloaded(object sender, RoutedEventArgs e)
        {
            _migrationManager.MigrationEventHandler -= _migrationManager_MigrationEventHandler;
            _migrationManager.Cancel();
            _migrationManager = null;
            if (null != _worker)
            {
                _worker.CancelAsync();
            }
        }
        #endregion

        #endregion

        #region Private Methods
        /// <summary>
        /// Runs whether `Init` failed or `Migrate` ran. It unhooks the worker's handlers, refreshes
        /// the UI jobs and only then signals completion, which the view uses to close.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _worker.DoWork -= backgroundWorker_DoWork;
            _worker.RunWorkerCompleted -= backgroundWorker_RunWorkerCompleted;

            UIJobController.Instance.UpdateUIJobs();

            if (MigrationCompletedEventHander != null)
            {
                MigrationCompletedEventHander(this, new EventArgs());
            }
        }

        /// <summary>
        /// Passes one license flag and three limitation flags to `Init`, and calls `Migrate` only
        /// when `Init` returns true. Both start and end are logged even when no migration runs.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            LogHelper.UILogger.Info("DataMigrationViewModel Start"); 
          
            if (null != _migrationManager)
            {
                if (_migrationManager.Init(EllemexLicenseManager.Instance.IsVisiableForOnlineStorageFeature(),
                                           LimitationController.Instance.IsWebDavAllowed,
                                           LimitationController.Instance.IsScheduleBackupAllowed,
                                           LimitationController.Instance.IsSnapshotAllowed))
                {
                    _migrationManager.Migrate();
                }
                else
                {
                    LogHelper.UILogger.Debug("_migrationManager.Init Failed");
                }
            }
            LogHelper.UILogger.Info("DataMigrationViewModel End");
        }
        #endregion
    }
}
