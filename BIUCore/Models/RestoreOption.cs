namespace BIUCore.Models
{
    /// <summary>
    /// How a restore job reads the backup and writes the restored files.
    /// </summary>
    public class RestoreOption
    {
        /// <summary>What to do with a file that already exists at the restore target.</summary>
        public ConflictOption ConflictOpt { get; set; }

        public bool IsArchive { get; set; }

        public string OnlineUserEmail { get; set; }

        public CompressLevel CompressLevel { get; set; }

        public bool IsNeedPassword { get; set; }

        public string Password { get; set; }
    }
}
