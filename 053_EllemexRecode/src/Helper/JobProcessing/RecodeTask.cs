using System;
using System.ComponentModel;

namespace Ellemex.Recode.Helper.JobProcessing
{
    /// <summary>
    /// One step of a job (import, encode, rip, burn, create folder). A task reports its state,
    /// its progress from 0 to 1 and, on failure, an error message; each change raises
    /// PropertyChanged under the property's name.
    /// </summary>
    public abstract class RecodeTask : INotifyPropertyChanged, IDisposable
    {
        private TaskState _taskState = TaskState.Idle;
        private double _taskProgress;
        private string _errorMessage;
        private string _description;

        protected RecodeTask(double progressRange)
        {
            ProgressRange = progressRange;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The share of the whole job's progress that this task covers.
        /// </summary>
        public double ProgressRange { get; private set; }

        public string Description
        {
            get { return _description; }
            set { _description = value; ReportPropertyChanged("Description"); }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; ReportPropertyChanged("ErrorMessage"); }
        }

        public TaskState TaskState
        {
            get { return _taskState; }
            set
            {
                if (_taskState == value) return;
                _taskState = value;
                ReportPropertyChanged("TaskState");
            }
        }

        public double TaskProgress
        {
            get { return _taskProgress; }
            set { _taskProgress = value; ReportPropertyChanged("TaskProgress"); }
        }

        public abstract void Start();

        public abstract void Stop();

        public virtual void Pause()
        {
        }

        public virtual void Resume()
        {
        }

        public virtual bool CanPause
        {
            get { return false; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool releaseManagedResources)
        {
        }

        public void ReportPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
