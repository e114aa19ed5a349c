namespace NetworkFileTransferLibrary
{
    /// <summary>
    /// The event data for TasksChanged.
    /// </summary>
    public class TasksChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TasksChangedEventArgs"/> class.
        /// </summary>
        /// <param name="task">A download task.</param>
        public TasksChangedEventArgs(TransferTask task)
        {
            // Unlike TaskEventArgs, this carries the TransferTask itself, so handlers can read its
            // State or start and pause it.
            Task = task;
        }

        /// <summary>
        /// Gets the changed task.
        /// </summary>
        public TransferTask Task { get; private set; }
    }
}
