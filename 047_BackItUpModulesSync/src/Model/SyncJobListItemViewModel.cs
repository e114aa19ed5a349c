/*
 * Wraps one SyncJob as a list row for the sync job list. The constructor subscribes to the job's
 * JobStatus PropertyChanged events and turns them into row state: UIState changes switch the
 * progress panel and error marker, and count changes update the percentage and "finished / total"
 * text. The four commands take the clicked Button as parameter, read the row view model from its
 * DataContext, and pass the job to the job manager, JobUtility or ViewController. Dispose must be
 * called to remove the JobStatus subscription, which otherwise keeps this row referenced by the
 * job.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using BIUCore.Enum;
using BIUCore.Event;
using BIUCore.Models;
using BackItUp.Infrastructure;
using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Extensions;
using BackItUp.Infrastructure.Interface;
using BackItUp.Infrastructure.Models;
using BackItUp.Infrastructure.ViewFactory.FormFactory;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using BIUCore.Error;
using BackItUp.NLogger;
using BIUCore.DataAccess;
using System.Windows.Controls;
using BackItUp.Infrastructure.EllemexAPIWrapper;
using BackItUp.Infrastructure.CommonUtility;

namespace BackItUp.Modules.Sync.Model
{
    public class SyncJobListItemViewModel : ViewModelBase, IDisposable
    {
        private SyncJob _syncJob = null;

        private Visibility _isProgressBarPanelVisible = Visibility.Hidden;

        private int _jobProgress = 0;
        private string _jobProgressDescription;

        /// <summary>
        /// syncJob is not null-checked, but it is dereferenced right away, so it must be non-null.
        /// The subscription comes before SetJobInitialStatus, so any change events raised by its
        /// RefreshState call already reach the handler.
        /// </summary>
        public SyncJobListItemViewModel(SyncJob syncJob, IEventAggregator eventAggregator)
        {
            if (eventAggregator == null)
                throw new ArgumentNullException("eventAggregator");

            this.EventAggregator = eventAggregator;
            this._syncJob = syncJob;

            this._syncJob.JobStatus.PropertyChanged += this.JobStatus_PropertyChanged;
            this.SetJobInitialStatus();
            this.ErrorVisibility = GetIsErrorVisibility();
            this.InitCommand();
        }

        /// <summary>
        /// Filled by MEF only when this object is composed; SyncViewModel creates rows with new and
        /// assigns it by hand.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }
        public IEventAggregator EventAggregator { get; set; }

        public SyncJob SyncJob
        {
            get
            {
                return _syncJob;
            }
        }

        /// <summary>
        /// The setter also raises IsDeleteJobEnabled because that property is derived from this
        /// one.
        /// </summary>
        public Visibility IsProgressBarPanelVisible
        {
            get
            {
                return this._isProgressBarPanelVisible;
            }
            set
            {
                this._isProgressBarPanelVisible = value;
                this.RaisePropertyChanged("IsProgressBarPanelVisible");
                this.RaisePropertyChanged("IsDeleteJobEnabled");
            }
        }

        /// <summary>
        /// Deleting is disabled exactly while the progress panel is visible, which
        /// SetJobInitialStatus and the UIState handler tie to the job really running.
        /// </summary>
        public bool IsDeleteJobEnabled
        {
            get
            {
                if (this.IsProgressBarPanelVisible == Visibility.Visible)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// The getter computes the percentage itself while the stored value is 0 and TotalCount is
        /// positive: 3 finished of 8 gives 3 / 8 * 100 = 37.5, truncated to 37. It raises no change
        /// notification and stores the computed value, so later reads return it until the setter
        /// changes it. A true 0% is recomputed on each read and stays 0.
        /// </summary>
        public int JobProgress
        {
            get
            {
                if (_jobProgress == 0 && this._syncJob.JobStatus.TotalCount > 0)
                {
                    _jobProgress = (int)((double)this._syncJob.JobStatus.FinishedCount / (double)this._syncJob.JobStatus.TotalCount * 100.0);
                }
                return this._jobProgress;
            }
            set
            {
                this._jobProgress = value;
                this.RaisePropertyChanged("JobProgress");
            }
        }

        /// <summary>
        /// Stays null until the first count change arrives while TotalCount is positive.
        /// </summary>
        public string JobProgressDescription
        {
            get
            {
                return _jobProgressDescription;
            }
            set
            {
                this._jobProgressDescription = value;
                RaisePropertyChanged("JobProgressDescription");
            }
        }

        /// <summary>
        /// Sets the starting panel state from the job's real running state, then asks the status to
        /// refresh.
        /// </summary>
        private void SetJobInitialStatus()
        {
            if (this._syncJob.GetIsJobRealRunning())
            {
                IsProgressBarPanelVisible = Visibility.Visible;
            }
            else
            {
                IsProgressBarPanelVisible = Visibility.Hidden;
            }
            this._syncJob.JobStatus.RefreshState();
        }

        /// <summary>
        /// Collapsed by default; the constructor and the UIState handler recompute it from the
        /// job's error.
        /// </summary>
        Visibility errorVisibility = Visibility.Collapsed;
        public Visibility ErrorVisibility
        {
            get { return errorVisibility; }
            set
            {
                errorVisibility = value;
                this.RaisePropertyChanged("ErrorVisibility");
            }
        }

        public ICommand ToggleStatusCommand { get; private set; }
        public ICommand RunNowCommand { get; private set; }
        public ICommand EditCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        #region Action Command
        public override void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);
        }

        public override void Unloaded(object sender, RoutedEventArgs e)
        {
            base.Unloaded(sender, e);
        }

        /// <summary>
        /// Property names are matched as strings, so they must match the names JobStatus raises;
        /// other names are ignored.
        /// </summary>
        private void JobStatus_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "UIState":
                    {
                        if (this._syncJob.GetIsJobRealRunning())
                        {
                            IsProgressBarPanelVisible = Visibility.Visible;
                        }
                        else
                        {
                            IsProgressBarPanelVisible = Visibility.Hidden;
                        }

                        this.ErrorVisibility = this.GetIsErrorVisibility();
                        break;
                    }
                // All five count and size names trigger the same recomputation from FinishedCount
                // and TotalCount only.
                case "TotalCount":
                case "FinishedCount":
                case "TotalSize":
                case "RemainingSize":
                case "RemainingTime":
                    {
                        // The guard avoids dividing by zero. With TotalCount at 0, the bar and
                        // text keep their last values.
                        if (_syncJob.JobStatus.TotalCount > 0)
                        {
                            JobProgress = (int)((double)this._syncJob.JobStatus.FinishedCount / (double)this._syncJob.JobStatus.TotalCount * 100.0);
                            // For 3 of 8 done the text reads "3 / 8".
                            JobProgressDescription = string.Format("{0} / {1}", this._syncJob.JobStatus.FinishedCount, this._syncJob.JobStatus.TotalCount);
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Shows the marker only when the job has an Error whose code is not NoError. A null job or
        /// null error hides it.
        /// </summary>
        private Visibility GetIsErrorVisibility()
        {
            if (_syncJob == null)
                return Visibility.Collapsed;

            JobError jobError = _syncJob.Error;
            if (jobError == null)
                return Visibility.Collapsed;

            Visibility visibility = Visibility.Visible;
            if (jobError.ErrorCode == ErrorCode.NoError)
                visibility = Visibility.Collapsed;

            return visibility;

        }

        #endregion // Action Command
        #region Initialize Method
        /// <summary>
        /// All four commands share the base class CanExcute as their can-execute check.
        /// </summary>
        private void InitCommand()
        {
            this.ToggleStatusCommand = new DelegateCommand<object>(this.OnToggleStatus, base.CanExcute);
            this.RunNowCommand = new DelegateCommand<object>(this.OnRunNow, base.CanExcute);
            this.EditCommand = new DelegateCommand<object>(this.OnEdit, base.CanExcute);
            this.CancelCommand = new DelegateCommand<object>(this.OnCancel, base.CanExcute);
        }

        #endregion // Initialize Method


        #region Action Methods
        /// <summary>
        /// The row is read from the Button's DataContext, not from this instance. Any other
        /// parameter type, or a DataContext without a job, does nothing.
        /// </summary>
        private void OnToggleStatus(object obj)
        {
            Button item = obj as Button;

            if (item == null)
                return;

            SyncJobListItemViewModel viewModel = item.DataContext as SyncJobListItemViewModel;
            if (viewModel != null && viewModel.SyncJob != null)
            {
                // Flips activation: an active job is deactivated, an inactive one activated.
                if (viewModel.SyncJob.IsActived)
                {
                    BIUCore.DataManager.UIJobManagerInstance.DeactiveJob(viewModel.SyncJob);
                }
                else
                {
                    BIUCore.DataManager.UIJobManagerInstance.ActiveJob(viewModel.SyncJob);
                }
            }
        }

        private void OnRunNow(object obj)
        {
            Button item = obj as Button;

            if (item == null)
                return;

            SyncJobListItemViewModel viewModel = item.DataContext as SyncJobListItemViewModel;
            if (viewModel != null && viewModel.SyncJob != null)
            {
                JobUtility.StartOneJobCommand(viewModel.SyncJob);
            }
        }

        /// <summary>
        /// The job is handed on as a plain object to open the folder-select view for editing it.
        /// </summary>
        private void OnEdit(object obj)
        {
            Button item = obj as Button;

            if (item == null)
                return;

            SyncJobListItemViewModel viewModel = item.DataContext as SyncJobListItemViewModel;
            if (viewModel == null || viewModel.SyncJob == null)
                return;

            Object job = viewModel.SyncJob;

            ViewController.Instance.GotoSyncFolderSelectView(job);
        }

        private void OnCancel(object obj)
        {
            Button item = obj as Button;

            if (item == null)
                return;

            SyncJobListItemViewModel viewModel = item.DataContext as SyncJobListItemViewModel;

            if (viewModel != null && viewModel.SyncJob != null)
            {
                // The four items of the returned tuple fill the tracking record, and the remaining
                // fields are zeros and empty strings. The record is built now but sent only if
                // ForceStop invokes the callback.
                var cancelStatistics = JobUtility.JobTypeToEllemexGuideCancelOperation(viewModel.SyncJob.Type);
                EllemexGuideTracking trackingToSend =
                        new EllemexGuideTracking(cancelStatistics.Item1, cancelStatistics.Item2, cancelStatistics.Item3, cancelStatistics.Item4, 0, 0, string.Empty, string.Empty);
                BIUCore.DataManager.UIJobManagerInstance.ForceStop(viewModel.SyncJob, () => { EllemexGuideHelper.SendEllemexGuideTracking(trackingToSend); });
            }
        }

        #endregion // Action Methods
        #region IDisposable Members

        /// <summary>
        /// Detaches this row from its job's status events; SyncViewModel calls it for each row when
        /// the list unloads.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Protected implementation of Dispose pattern.
        /// </summary>
        /// <param name="disposing"> Dispose flag </param>
        protected virtual void Dispose(bool disposing)
        {
            // On the finalizer path nothing is touched, since other managed objects may already be
            // finalized.
            if (!disposing)
                return;

            this._syncJob.JobStatus.PropertyChanged -= JobStatus_PropertyChanged;
        }

        /// <summary>
        /// Destructor to call Dispose(false)
        /// </summary>
        ~SyncJobListItemViewModel()  // finalizer
        {
            this.Dispose(false);
        }

        #endregion
    }
}
