using System;
using NetworkFileTransferLibrary.Download;
using NetworkFileTransferLibrary.Exceptions;
using NetworkFileTransferLibrary.Helper;
using Ellemex.Framework.MediaLibrary.Helper;

namespace NetworkFileTransferLibrary
{
    /// <summary>
    /// TransferTask is a file transfer task to do:
    /// 1. Upload a local file to remote server
    /// 2. Download a file from remote server to local drive
    /// </summary>
    public abstract class TransferTask : IDisposable
    {
        /// <summary>
        /// Backs State so StateChanged is raised only on a real change.
        /// </summary>
        private TaskState state;
        private long contentSize;

        /// <summary>
        /// Initializes a new instance of the <see cref="TransferTask"/> class.
        /// </summary>
        /// <param name="parameter">The task information to be filled.</param>
        protected TransferTask(TaskParameter parameter)
        {
            Parameter = parameter;
            State = TaskState.NotStarted;
            ConsumedTime = TimeSpan.FromSeconds(0);
            // A new task always gets a fresh id; restored tasks take theirs from the config
            // instead.
            TaskId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransferTask"/> class with a config file.
        /// </summary>
        /// <param name="config">The config helper class</param>
        protected TransferTask(ConfigFile config)
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }

            Parameter = new TaskParameter()
                            {
                                Tag = config.Tag,
                                LocalPath = config.LocalPath,
                                ServerPath = config.ServerPath,
                                Cookies = config.Cookie
                            };

            // Taken from the config, so the duplicate check in LoadTasksFromPath matches a task
            // across loads.
            TaskId = config.Id;
            try
            {
                Parameter.Description = config.Description;
                Parameter.Title = config.Title;
                State = config.GetState();
                ConsumedTime = config.GetConsumedTime();
                ContentSize = config.GetContentSize();
                DownloadedSize = config.GetDownloadedSize();
                Protocol = config.GetProtocol();
            }
            catch (NetworkFileTransferFormatException)
            {
                Parameter.Description = null;
                State = TaskState.NotStarted;
                ConsumedTime = TimeSpan.Zero;
                ContentSize = 0;
                DownloadedSize = 0;
                Protocol = TaskProtocol.Undefined;
            }
        }

        /// <summary>
        /// To invoke the event while the task is to start a new task.
        /// </summary>
        /// <remarks>Starting is always fired before StateChanged.</remarks>
        public event EventHandler<System.EventArgs> Starting;

        /// <summary>
        /// Occurs when the task's state is changed.
        /// </summary>
        public event EventHandler<TaskStateChangedEventArgs> StateChanged;

        /// <summary>
        /// To notify the progress which is being changed.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// To notify the remote file size which is being changed.
        /// </summary>
        public event EventHandler<System.EventArgs> ContentSizeChanged;

        /// <summary>
        /// To notify the task is completed.
        /// </summary>
        public event EventHandler<TaskCompletedEventArgs> Completed;

        /// <summary>
        /// Gets the identity of transfer task.
        /// </summary>
        public string TaskId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the information about current task.
        /// </summary>
        public TaskParameter Parameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the current state.
        /// </summary>
        public TaskState State
        {
            get
            {
                return state;
            }

            // Only this assembly can set it. StateChanged runs synchronously on the setter's
            // thread, and it may run while the caller holds a lock.
            internal set
            {
                if (this.state != value)
                {
                    TaskState oldState = state;
                    state = value;
                    OnStateChanged(oldState, value);
                }
            }
        }

        /// <summary>
        /// Gets the file size which is being transfered.
        /// </summary>
        public long ContentSize
        {
            get
            {
                return contentSize;
            }

            internal set
            {
                // ContentSizeChanged fires only when the value really changes.
                if (contentSize != value)
                {
                    contentSize = value;
                    OnContentSizeChanged();
                }
            }
        }

        /// <summary>
        /// Gets the downloaded data size in byte.
        /// </summary>
        public long DownloadedSize
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the time span taken since the task started.
        /// This value will stop increasing value while the task is paused.
        /// </summary>
        public TimeSpan ConsumedTime
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the protocol to describe how the file transfer is.
        /// </summary>
        public TaskProtocol Protocol
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the target file path to save the data.
        /// </summary>
        public string TargetFilePath
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets/Sets the parent directory of target file path.
        /// </summary>
        public string LocalPath
        {
            get;
            set;
        }

        /// <summary>
        /// Start the transfer task to download/upload file content.
        /// </summary>
        /// <exception cref="NetworkFileTransferOverloadException">Too many file transfer tasks are concurrently working.</exception>
        public void Start()
        {
            // A Finished task ignores Start without an error. Starting fires first so the
            // manager's cap check can throw while State is still unchanged; only then does it
            // become InProgress and DoStart run.
            if (this.State != TaskState.Finished)
            {
                OnStarting();
                this.State = TaskState.InProgress;
                DoStart();
            }
        }

        /// <summary>
        /// Call the method to restart a file transfer task after paused.
        /// </summary>
        public void Restart()
        {
            // A task already InProgress skips the cap check because it already holds a slot.
            // Unlike Start, Restart does not skip Finished tasks.
            if (this.State != TaskState.InProgress)
            {
                OnStarting();
            }

            this.State = TaskState.InProgress;
            DoRestart();
        }

        /// <summary>
        /// Try to start a file transfer task to download/upload file content.
        /// </summary>
        /// <returns><c>true</c> means to start the task successfully; <c>false</c> means failed to start it.</returns>
        public bool TryStart()
        {
            // The overload exception comes from Starting before State changes, so the restore
            // usually changes nothing. Any other exception propagates. A Finished task also
            // returns true.
            TaskState oldState = State;
            try
            {
                Start();
                return true;
            }
            catch (NetworkFileTransferOverloadException)
            {
                State = oldState;
                return false;
            }
        }

        /// <summary>
        /// Try to restart a file transfer task to download/upload file content.
        /// </summary>
        /// <returns><c>true</c> means to start the task successfully; <c>false</c> means failed to start it.</returns>
        public bool TryRestart()
        {
            TaskState oldState = State;
            try
            {
                Restart();
                return true;
            }
            catch (NetworkFileTransferOverloadException)
            {
                State = oldState;
                return false;
            }
        }

        /// <summary>
        /// Pause the task if this task is existed.
        /// </summary>
        /// <returns><c>true</c> represents the file transfer task is paused. <c>false</c> represents the file transfer task is complted or doesn't be started.</returns>
        public abstract bool Pause();

        /// <summary>
        /// Stop the file transfer task and store the current data on drive.
        /// </summary>
        public abstract void Stop();

        /// <summary>
        /// Stop the file transfer task and clear it but keep the data on drive.
        /// </summary>
        public abstract void Terminate();

        /// <summary>
        /// Raises the starting event.
        /// </summary>
        private void OnStarting()
        {
            // An exception from a handler propagates into Start. This is how the cap stops a
            // start.
            EventHandler<System.EventArgs> handler = Starting;
            if (handler != null)
            {
                handler(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Raises the content size changed event.
        /// </summary>
        private void OnContentSizeChanged()
        {
            EventHandler<System.EventArgs> handler = ContentSizeChanged;
            if (handler != null)
            {
                handler(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Raises the state changed event.
        /// </summary>
        /// <param name="oldState">Old state.</param>
        /// <param name="newState">New state.</param>
        private void OnStateChanged(TaskState oldState, TaskState newState)
        {
            EventHandler<TaskStateChangedEventArgs> handler = StateChanged;
            if (handler != null)
            {
                // The args carry the Parameter, and the sender is the task itself.
                handler(this, new TaskStateChangedEventArgs(Parameter, oldState, newState));
            }
        }

        /// <summary>
        /// Raises the progress changed event.
        /// </summary>
        /// <param name="progress">Download progress information.</param>
        protected void ReportProgressChanged(ProgressInfo progress)
        {
            EventHandler<ProgressChangedEventArgs> handler = ProgressChanged;
            if (handler != null)
            {
                handler(this, new ProgressChangedEventArgs(Parameter, progress));
            }
        }

        /// <summary>
        /// Raises the progress completed event.
        /// </summary>
        /// <param name="code">Task completed code.</param>
        protected void ReportCompleted(TaskCompletedCode code)
        {
            EventHandler<TaskCompletedEventArgs> handler = Completed;
            if (handler != null)
            {
                handler(this, new TaskCompletedEventArgs(Parameter, code));
            }
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="TransferTask"/> is reclaimed by garbage collection.
        /// </summary>
        ~TransferTask()
        {
            // Called with false from the finalizer, so overrides must not touch other managed
            // objects on that path.
            Dispose(false);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed because cleanup has already run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources;
        /// <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// To notify derived object to do function to start the file transfer task
        /// </summary>
        protected abstract void DoStart();

        /// <summary>
        /// To notify derived object to do function to restart the file transfer task, which would downloding data continously at current position
        /// </summary>
        protected abstract void DoRestart();
    }
}
