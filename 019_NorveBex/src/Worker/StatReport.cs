using System;

namespace NorveBex.Worker
{
    /// <summary>
    /// When a drive's worker entered a phase.
    /// </summary>
    public class StatReport
    {
        public WorkerPhase Phase { get; set; }

        public DateTimeOffset TimeStamp { get; set; }

        public string DriveLabel { get; set; }
    }
}
