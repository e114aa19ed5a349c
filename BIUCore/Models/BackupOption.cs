namespace BIUCore.Models
{
    /// <summary>
    /// How a backup job writes its backup: compression and password.
    /// </summary>
    public class BackupOption
    {
        public CompressLevel CompressLevel { get; set; }

        public bool IsNeedPassword { get; set; }

        public string Password { get; set; }

        /// <summary>The account at the online service the job backs up to.</summary>
        public string OnlineUserEmail { get; set; }

        /// <summary>The compression the user chose; UNSPECIFIED until the user chooses.</summary>
        public CompressLevel? UICompressLevel { get; set; } = CompressLevel.UNSPECIFIED;

        /// <summary>Whether the backup is written as an archive (compressed or encrypted) rather than as plain files.</summary>
        public bool IsArchive { get; set; }
    }
}
