using System;

namespace Elnolin.Plugin.FaceScannerLib
{
    /// <summary>
    /// Event args of a task of the <see cref="TaskDispatcher"/> that starts or stops.
    /// </summary>
    internal class TaskStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the task.
        /// </summary>
        public BaseTask Task { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the task has started (true) or stopped (false).
        /// </summary>
        public bool IsStarted { get; set; }
    }
}
