namespace Elnolin.DeviceOperations
{
    using System;

    /// <summary>
    /// A step of a copy task and the item it concerns (null for TaskCompleted).
    /// </summary>
    public class StatusEventArgs : EventArgs
    {
        public StatusEventArgs(TaskStatus status, IOperatingMediaItem item)
        {
            this.Status = status;
            this.Item = item;
        }

        public TaskStatus Status { get; private set; }

        public IOperatingMediaItem Item { get; private set; }
    }
}
