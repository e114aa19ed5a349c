/*
 * Keeps the latest timestamp for each worker phase of one drive and formats them as a single
 * pipe-separated line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorveBex.Worker;

namespace NorveBex.Model
{
    /// <summary>
    /// The timing for each phase 
    /// </summary>
    public class TimeStats
    {
        private Dictionary<WorkerPhase, DateTimeOffset> _timeKeeper = new Dictionary<WorkerPhase, DateTimeOffset>();
        private string driveLabel;

        /// <summary>
        /// A repeated phase overwrites its earlier time. The drive label comes from the first
        /// report that has a non-null label and is not changed after that.
        /// </summary>
        public void UpdateReport(StatReport stat)
        {
            if (_timeKeeper.ContainsKey(stat.Phase))
            {
                _timeKeeper[stat.Phase] = stat.TimeStamp;
            }
            else
            {
                _timeKeeper.Add(stat.Phase, stat.TimeStamp);
            }

            driveLabel = driveLabel ?? stat.DriveLabel;
        }

        public override string ToString()
        {
            // Drive|Phase Time|Phase Time|Phase Time
            // Phase time is in HH:mm:ss (24-hour) format.

            string content = string.Join("|",
                _timeKeeper.Select(p=>string.Format("{0} {1}", p.Key, p.Value.ToString("HH:mm:ss"))));

            // Keeps only the label's first character, for example "E" from "E:\". A null label
            // prints "null", and an empty label makes Substring throw.
            return (driveLabel?.Substring(0, 1) ?? "null") + "|" + content;
        }
    }
}
