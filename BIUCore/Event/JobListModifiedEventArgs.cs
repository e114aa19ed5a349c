using System;
using BIUCore.Models;

namespace BIUCore.Event
{
    /// <summary>
    /// A job added to or removed from the job manager's list.
    /// </summary>
    public class JobListModifiedEventArgs : EventArgs
    {
        public enum ModifyType
        {
            Add,
            Remove
        }

        public JobListModifiedEventArgs(ModifyType type, Job job)
        {
            Type = type;
            AttachedJob = job;
            ModifiedJobID = job == null ? null : job.JobID;
        }

        public ModifyType Type { get; private set; }

        public Job AttachedJob { get; private set; }

        public string ModifiedJobID { get; private set; }
    }
}
