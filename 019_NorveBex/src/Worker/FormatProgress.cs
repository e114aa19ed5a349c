using System.Collections.Generic;
using System.IO;

namespace NorveBex.Worker
{
    /// <summary>
    /// One progress report of a worker. Values that a report does not carry are null.
    /// </summary>
    public class FormatProgress
    {
        public WorkerPhase WorkPhase { get; set; }

        /// <summary>Percentage of the current phase, 0 to 100.</summary>
        public double? Progress { get; set; }

        /// <summary>Bytes per second.</summary>
        public double? WriteSpeed { get; set; }

        public double? ReadSpeed { get; set; }

        public double? AverageWriteSpeed { get; set; }

        public double? AverageReadSpeed { get; set; }

        /// <summary>The checksums of the files on the drive, once verified.</summary>
        public Dictionary<FileInfo, string> CheckSum { get; set; }

        /// <summary>Whether every file on the drive matched its source checksum.</summary>
        public bool? VerifyResult { get; set; }
    }
}
