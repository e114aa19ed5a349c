namespace BIUCore.Models
{
    /// <summary>
    /// A file or folder that a backup job backs up.
    /// </summary>
    public class BackupSource
    {
        public string SourcePath { get; set; }

        /// <summary>The serial number of the volume the path lies on, as it was last seen.</summary>
        public string SerialNumber { get; set; }

        /// <summary>The kinds of files taken from the path.</summary>
        public MediaType SourceFilter { get; set; }
    }
}
