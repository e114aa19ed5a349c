/*
 * Base for the restore runners. It keeps the RestoreData a runner was built with and exposes
 * progress counters that raise PropertyChanged on every set. It re-raises job start and end as
 * RestoreStatusChangedEventArgs, pairing the job event with that RestoreData. Subclasses implement
 * Start and Stop and fill the counters from their own job's status notifications.
 */
using System;
using System.ComponentModel;

using BIUCore;
using Utilities;
using BIUCore.Models;
using static BIUCore.DataManager;

namespace LocalFileRestore.Runner
{
    public abstract class BaseRestore : INotifyPropertyChanged
    {
        /// <summary>
        /// Subclasses read this to build their job, and it is attached to every start and end event
        /// this class raises.
        /// </summary>
        protected RestoreData _restoreData;
        
        public BaseRestore(RestoreData resData)
        {
            this._restoreData = resData;
        }

        #region Start
        /// <summary>
        /// The runners shown return true from Start even when building the job fails, because that
        /// failure is only logged.
        /// </summary>
        public abstract bool Start();
        #endregion

        #region Stop
        public abstract bool Stop();
        #endregion

        #region Job status
        private String _currentFile;
        /// <summary>
        /// Represents the current file name.
        /// </summary>
        public String CurrentFile
        {
            get
            {
                return _currentFile;
            }
            // Each setter here raises PropertyChanged even when the value is unchanged, so
            // listeners can receive repeated notifications with the same value.
            set
            {
                _currentFile = value;
                ReportPropertyChanged("CurrentFile");
            }
        }
        
        /// <summary>
        /// Holds a fraction rather than a percentage: the shown runners set it to the job's
        /// progress divided by 100, so 45 becomes 0.45.
        /// </summary>
        private float _progress;
        /// <summary>
        /// The restore current progress.
        /// </summary>
        public float Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                _progress = value;
                ReportPropertyChanged("Progress");
            }
        }

        private long _totalFileCount;
        /// <summary>
        /// The items count to backup.
        /// </summary>
        public long TotalFileCount
        {
            get
            {
                return _totalFileCount;
            }
            set
            {
                _totalFileCount = value;
                ReportPropertyChanged("TotalFileCount");
            }
        }

        private double _totalFileSize;
        /// <summary>
        /// The items size(Bytes) to backup.
        /// </summary>
        public double TotalFileSize
        {
            get
            {
                return _totalFileSize;
            }
            set
            {
                _totalFileSize = value;
                ReportPropertyChanged("TotalFileSize");
            }
        }

        private long _transferredFileCount;
        /// <summary>
        /// The backup items count transferred.
        /// </summary>
        public long TransferredFileCount
        {
            get
            {
                return _transferredFileCount;
            }
            set
            {
                _transferredFileCount = value;
                ReportPropertyChanged("TransferredFileCount");
            }
        }

        private double _transferredFileSize;
        /// <summary>
        /// The backup items size(Bytes) transferred.
        /// </summary>
        public double TransferredFileSize
        {
            get
            {
                return _transferredFileSize;
            }
            set
            {
                _transferredFileSize = value;
                ReportPropertyChanged("TransferredFileSize");
            }
        }

        private double _failedFileCount;
        /// <summary>
        /// The backup failed items count.
        /// </summary>
        public double FailedFileCount
        {
            get
            {
                return _failedFileCount;
            }
            set
            {
                _failedFileCount = value;
                ReportPropertyChanged("FailedFileCount");
            }
        }
        #endregion



        #region Event handler
        #region RestoreStart

        public event RestoreStatusChangedEventHandler RestoreStartEventHandler;
        /// <summary>
        /// Raised only when something has subscribed. The subscriber gets this runner as sender and
        /// args carrying the job event plus _restoreData.
        /// </summary>
        protected void OnRestoreStartEventHandler(JobStatusChangedEventArgs e)
        {
            if (this.RestoreStartEventHandler != null)
            {
                this.RestoreStartEventHandler(this, new RestoreStatusChangedEventArgs(e,_restoreData));
            }
        }

        #endregion

        #region RestoreEnd

        public event RestoreStatusChangedEventHandler RestoreEndEventHandler;
        /// <summary>
        /// Same wrapping as the start event. Subclasses call it from their job's end notification.
        /// </summary>
        protected void OnRestoreEndEventHandler(JobStatusChangedEventArgs e)
        {
            if (this.RestoreEndEventHandler != null)
            {
                this.RestoreEndEventHandler(this, new RestoreStatusChangedEventArgs(e,_restoreData));
            }
        }

        #endregion

        #region Init/Finished
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// The name is passed through unchanged, so it must match the property name exactly, for
        /// example "Progress", for bindings to update.
        /// </summary>
        protected void ReportPropertyChanged(String property)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion
    }
}
