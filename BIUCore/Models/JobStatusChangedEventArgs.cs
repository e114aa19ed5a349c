using System;
using BIUCore.Error;

namespace BIUCore.Models
{
    /// <summary>
    /// Tells that a job started or ended, with its result.
    /// </summary>
    public class JobStatusChangedEventArgs : EventArgs
    {
        public JobStatusChangedEventArgs(Job job, ErrorCode error)
        {
            Job = job;
            Error = error;
        }

        public Job Job { get; private set; }

        public ErrorCode Error { get; private set; }
    }
}
