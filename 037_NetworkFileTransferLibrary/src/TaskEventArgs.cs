namespace NetworkFileTransferLibrary
{
    /// <summary>
    /// TaskEventArgs represents all of the events data for TransferTask which has two events:
    /// 1. ProgressChanged - when the download process is changed.
    /// 2. Completed - when the download task is completed.
    /// </summary>
    public class TaskEventArgs : System.EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TaskEventArgs"/> class.
        /// </summary>
        /// <param name="task">A download task.</param>
        public TaskEventArgs(TaskParameter task)
        {
            // The reference is stored as given, so handlers get the same TaskParameter object the
            // task holds, not a snapshot of it.
            Task = task;
        }

        /// <summary>
        /// Gets the task information.
        /// </summary>
        public TaskParameter Task { get; private set; }
    }

    /// <summary>
    /// The event data for ProgressChanged.
    /// </summary>
    public class ProgressChangedEventArgs : TaskEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressChangedEventArgs"/> class.
        /// </summary>
        /// <param name="task">A download task.</param>
        /// <param name="progress">The download progress.</param>
        public ProgressChangedEventArgs(TaskParameter task, ProgressInfo progress)
            : base(task)
        {
            // Progress is also kept by reference, so a handler that keeps it sees any later change
            // made to that same object.
            Progress = progress;
        }

        /// <summary>
        /// Gets the progress information.
        /// </summary>
        public ProgressInfo Progress { get; private set; }
    }

    /// <summary>
    /// The event data for StateChanged.
    /// </summary>
    public class TaskStateChangedEventArgs : TaskEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TaskStateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="task">A download task.</param>
        /// <param name="oldState">The old task state.</param>
        /// <param name="newState">The new task state.</param>
        public TaskStateChangedEventArgs(TaskParameter task, TaskState oldState, TaskState newState)
            : base(task)
        {
            // TransferTask raises this only when its State setter sees a real change, so from that
            // path OldState never equals NewState.
            OldState = oldState;
            NewState = newState;
        }

        /// <summary>
        /// Gets the old task state.
        /// </summary>
        public TaskState OldState
        {
            // The setters are private, so the states are read-only to handlers once the args are
            // built.
            get;
            private set;
        }

        /// <summary>
        /// Gets the new task state.
        /// </summary>
        public TaskState NewState
        {
            get;
            private set;
        }
    }
}
