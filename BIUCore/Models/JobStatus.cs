using System;
using System.ComponentModel;
using BIUCore.Error;

namespace BIUCore.Models
{
    /// <summary>
    /// The progress of a job's run: counts and sizes of the items to handle and handled, the item
    /// at hand and the percentage done; raises PropertyChanged by each property's name, and the
    /// job's start and end events.
    /// </summary>
    public class JobStatus : INotifyPropertyChanged
    {
        private long totalCount;
        private long totalSize;
        private long succeededCount;
        private long succeededSize;
        private int progress;
        private string currentItem;
        private UIJobState uiState = UIJobState.NotRun;
        private JobState runningState;
        private long finishedCount;
        private ODDBackupStep oddBackupStep;
        private string burningPhase;
        private int burningPhaseProgress;
        private long indexedFiles;
        private bool isIndexing;
        private long remainingTime;

        public event PropertyChangedEventHandler PropertyChanged;

        public event JobStatusChangedEventHandler JobStartEventHandler;

        public event JobStatusChangedEventHandler JobEndEventHandler;

        public long TotalCount
        {
            get { return totalCount; }
            set { totalCount = value; OnPropertyChanged("TotalCount"); }
        }

        public long TotalSize
        {
            get { return totalSize; }
            set { totalSize = value; OnPropertyChanged("TotalSize"); }
        }

        public long SucceededCount
        {
            get { return succeededCount; }
            set { succeededCount = value; OnPropertyChanged("SucceededCount"); }
        }

        public long SucceededSize
        {
            get { return succeededSize; }
            set { succeededSize = value; OnPropertyChanged("SucceededSize"); }
        }

        /// <summary>Percent done, 0 to 100.</summary>
        public int Progress
        {
            get { return progress; }
            set { progress = value; OnPropertyChanged("Progress"); }
        }

        public string CurrentItem
        {
            get { return currentItem; }
            set { currentItem = value; OnPropertyChanged("CurrentItem"); }
        }

        /// <summary>The state the program shows for the job.</summary>
        public UIJobState UIState
        {
            get { return uiState; }
            set { uiState = value; OnPropertyChanged("UIState"); }
        }

        /// <summary>Whether the engine runs the job now.</summary>
        public JobState RunningState
        {
            get { return runningState; }
            set { runningState = value; OnPropertyChanged("RunningState"); }
        }

        /// <summary>Items handled so far, failed ones included.</summary>
        public long FinishedCount
        {
            get { return finishedCount; }
            set { finishedCount = value; OnPropertyChanged("FinishedCount"); }
        }

        /// <summary>The step of a backup to an optical disc.</summary>
        public ODDBackupStep ODDBackupStep
        {
            get { return oddBackupStep; }
            set { oddBackupStep = value; OnPropertyChanged("ODDBackupStep"); }
        }

        /// <summary>The burn engine's phase while the disc is written, and its percent done.</summary>
        public string BurningPhase
        {
            get { return burningPhase; }
            set { burningPhase = value; OnPropertyChanged("BurningPhase"); }
        }

        public int BurningPhaseProgress
        {
            get { return burningPhaseProgress; }
            set { burningPhaseProgress = value; OnPropertyChanged("BurningPhaseProgress"); }
        }

        /// <summary>The files indexed so far while the job's sources are indexed before a run.</summary>
        public long IndexedFiles
        {
            get { return indexedFiles; }
            set { indexedFiles = value; OnPropertyChanged("IndexedFiles"); }
        }

        /// <summary>Whether the sources are being indexed before a run; clearing it ends the indexing.</summary>
        public bool IsIndexing
        {
            get { return isIndexing; }
            set { isIndexing = value; OnPropertyChanged("IsIndexing"); }
        }

        /// <summary>The seconds the run is expected to take still, from its pace so far.</summary>
        public long RemainingTime
        {
            get { return remainingTime; }
            set { remainingTime = value; OnPropertyChanged("RemainingTime"); }
        }

        /// <summary>When the remaining time shown was last renewed, and the text shown then.</summary>
        public DateTime LastEstimatedUpdateTime { get; set; }

        public string LastEstimatedTimeOnUI { get; set; }

        /// <summary>
        /// Has the views read the state again (as when the day changes and the texts that count
        /// days from the last or next run are out of date).
        /// </summary>
        public void RefreshState()
        {
            OnPropertyChanged("UIState");
        }

        internal void RaiseJobStart(Job job)
        {
            var handler = JobStartEventHandler;
            if (handler != null)
                handler(this, new JobStatusChangedEventArgs(job, ErrorCode.E_SUCCESS));
        }

        internal void RaiseJobEnd(Job job, ErrorCode error)
        {
            var handler = JobEndEventHandler;
            if (handler != null)
                handler(this, new JobStatusChangedEventArgs(job, error));
        }

        private void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
    }
}
