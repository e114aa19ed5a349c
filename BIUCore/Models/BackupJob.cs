using System.Collections.Generic;

namespace BIUCore.Models
{
    /// <summary>
    /// A backup job: its sources, options and the files of its last run.
    /// </summary>
    public class BackupJob : Job
    {
        public BackupJob()
        {
            Type = JobType.Backup;
            Option = new BackupOption();
            SourceList = new List<BackupSource>();
        }

        public BackupOption Option { get; set; }

        public List<BackupSource> SourceList { get; set; }

        /// <summary>The index files written by the job's last run.</summary>
        public BackupFile LastBackupFile { get; set; }
    }
}
