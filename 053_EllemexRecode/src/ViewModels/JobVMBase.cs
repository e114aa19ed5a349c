using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Helper.JobProcessing;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.ViewModels
{
    /// <summary>
    /// Base of the view models of one job in the job stack: it holds the job and the calls the job
    /// lists make on any job (start check, profile change, restore from the cache, dispose).
    /// A job is also a runnable container of its own: the first of the files merged into one
    /// output stands in the stack for all of them, with the others as its embedded jobs.
    /// </summary>
    public abstract class JobVMBase : ViewModelBase, IRunnableJobContainer, IDisposable
    {
        private RecodeJobState _state = RecodeJobState.WAITING;
        private bool _isActive;
        private RecodeJob _cache;
        private ObservableCollection<JobVMBase> _jobs;
        private ICommand _stopCommand;
        private ICommand _pauseCommand;
        private ICommand _deleteCommand;

        protected JobVMBase(RecodeJob job)
        {
            Job = job;
        }

        public RecodeJob Job { get; protected set; }

        /// <summary>
        /// The container of the job stack that runs this job; null while the job is edited.
        /// </summary>
        public IRunnableJobContainer JobContainer { get; set; }

        public RecodeJobType JobType { get; protected set; }

        public RecodeJobState State
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    ReportPropertyChanged("State");
                }
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    ReportPropertyChanged("IsActive");
                }
            }
        }

        /// <summary>
        /// The jobs merged into this one (null when nothing is merged into it).
        /// </summary>
        public List<JobVMBase> EmbeddedJobs { get; set; }

        /// <summary>
        /// The job this one is merged into.
        /// </summary>
        public JobVMBase ParentJob { get; set; }

        /// <summary>
        /// This job followed by the jobs merged into it.
        /// </summary>
        public IEnumerable<JobVMBase> GetLinkedJobs(bool includeSelf)
        {
            if (includeSelf)
            {
                yield return this;
            }
            if (EmbeddedJobs != null)
            {
                foreach (var job in EmbeddedJobs.ToArray())
                {
                    yield return job;
                }
            }
        }

        public event Action ProfileResetComplete;

        public void FireProfileResetCompleteEvent()
        {
            var handler = ProfileResetComplete;
            if (handler != null)
            {
                handler();
            }
        }

        public virtual RecodeCanStart CanStart()
        {
            return Job != null ? RecodeCanStart.Yes : RecodeCanStart.No;
        }

        /// <summary>
        /// Keeps a copy of the job's settings, so an edit can be cancelled.
        /// </summary>
        public void SaveToCache()
        {
            _cache = new RecodeJob();
            _cache.CopyFrom(Job);
        }

        public void ClearCache()
        {
            _cache = null;
        }

        /// <summary>
        /// Puts back the settings kept by SaveToCache; without a copy the job stays as it is.
        /// </summary>
        public virtual void RestoreFromCache(bool reportPropertiesChange)
        {
            if (_cache != null && Job != null)
            {
                Job.CopyFrom(_cache);
            }
        }

        /// <summary>
        /// Whether the user agrees to cancel the job: a job that doesn't run can always be cancelled.
        /// </summary>
        public virtual bool IsCancelOK()
        {
            return true;
        }

        /// <summary>
        /// Raised when the job's profile has changed.
        /// </summary>
        public event Action ProfileHasChanged;

        protected virtual void OnCurrentProfileHasChanged()
        {
            var handler = ProfileHasChanged;
            if (handler != null)
            {
                handler();
            }
        }

        #region IRunnableJobContainer

        public ObservableCollection<JobVMBase> Jobs
        {
            get { return _jobs ?? (_jobs = new ObservableCollection<JobVMBase> { this }); }
        }

        public string Description { get; set; }

        public string ExtraDescription { get; set; }

        public double GlobalVideoQuality { get; set; }

        public bool CanPause
        {
            get { return false; }
        }

        public void Pause()
        {
        }

        /// <summary>
        /// A running or waiting job goes back to pending; the one the stack runs stops its task, and
        /// leaves the stack when the task's end is handled.
        /// </summary>
        public void Stop(bool askConfirmation = true)
        {
            if (State == RecodeJobState.Running && askConfirmation && !IsCancelOK())
            {
                return;
            }
            if (State == RecodeJobState.Running)
            {
                State = RecodeJobState.Pending;
                // The job that the stack runs stops its task too.
                if (JobStack.CurrentJob == this)
                {
                    JobStack.CurrentTask.Stop();
                }
            }
        }

        public ICommand StopCommand
        {
            get { return _stopCommand ?? (_stopCommand = new RelayCommand(a => Stop())); }
        }

        public ICommand PauseCommand
        {
            get { return _pauseCommand ?? (_pauseCommand = new RelayCommand(a => Pause(), a => CanPause)); }
        }

        public ICommand DeleteCommand
        {
            get { return _deleteCommand ?? (_deleteCommand = new RelayCommand(a => JobStack.DeleteStackItem(this, true, true))); }
        }

        // The job list binds no other command of a job.
        public ICommand StartCommand { get { return null; } }

        public ICommand RestartCommand { get { return null; } }

        public ICommand ResumeCommand { get { return null; } }

        public ICommand PlayCommand { get { return null; } }

        public ICommand BrowseCommand { get { return null; } }

        public ICommand EditCommand { get { return null; } }

        public ICommand MoreCommand { get { return null; } }

        #endregion

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected bool IsDisposed { get; private set; }

        protected virtual void Dispose(bool releaseManagedResources)
        {
            IsDisposed = true;
        }
    }
}
