namespace NetworkFileTransferLibrary
{
    /// <summary>
    /// It's an event data that would be sent to the app for its task completed.
    /// </summary>
    public class TaskCompletedEventArgs : TaskEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TaskCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="task">The file transfer task.</param>
        /// <param name="code">The result code of file transfer task.</param>
        public TaskCompletedEventArgs(TaskParameter task, TaskCompletedCode code)
            : base(task)
        {
            // Fixed at construction; ReportCompleted builds one per raise with the task's
            // parameter.
            Code = code;
        }

        /// <summary>
        /// Gets the task result code.
        /// </summary>
        public TaskCompletedCode Code
        {
            get;
            private set;
        }
    }
}
