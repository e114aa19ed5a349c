using System;

namespace BIUCore.Migration
{
    /// <summary>A step of the migration has started or finished.</summary>
    public class JobMigrationEventArgs : EventArgs
    {
        public JobMigrationEventArgs(JobMigrationContent content, bool isStart)
        {
            this.content = content;
            IsStart = isStart;
        }

        public readonly JobMigrationContent content;

        public bool IsStart { get; private set; }
    }
}
