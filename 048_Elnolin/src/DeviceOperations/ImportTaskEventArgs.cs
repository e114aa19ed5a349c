using System;

namespace Elnolin.DeviceOperations
{
    /// <summary>
    /// A report of an import from a device (DeviceTaskManager.ImportCompleted): raised as the import goes on and once
    /// more when it has finished.
    /// </summary>
    public class ImportTaskEventArgs : EventArgs
    {
        public ImportTaskEventArgs(bool isTaskFinished)
        {
            IsTaskFinished = isTaskFinished;
        }

        /// <summary>
        /// Whether the import has finished (false while it goes on).
        /// </summary>
        public bool IsTaskFinished { get; private set; }
    }
}
