using System;
using BackItUp.Modules.Backup.Model;

namespace BackItUp.Modules.Backup.Event
{
    /// <summary>
    /// The job kind that the type picker is to show as chosen.
    /// </summary>
    public class TypeSelectedEventArgs : EventArgs
    {
        public JobTask.JobTaskType JobTaskType { get; set; }
    }
}
