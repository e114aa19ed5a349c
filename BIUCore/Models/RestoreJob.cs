using System.Collections.Generic;

namespace BIUCore.Models
{
    /// <summary>
    /// A restore job: the backup set it reads (BackupTarget, the index files and the archive
    /// folder), the items chosen from it and where they go (TargetPath; empty for their original
    /// place).
    /// </summary>
    public class RestoreJob : Job
    {
        public RestoreJob()
        {
            Type = JobType.Restore;
        }

        public bool IsOldFormatVersion { get; set; }

        public RestoreOption RestoreOption { get; set; }

        public string BackupArchivePath { get; set; }

        public List<RestoreFile> SelectedFileList { get; set; }

        public string NbiFilePath { get; set; }

        public string NbixFilePath { get; set; }

        public string BackupTarget { get; set; }

        public bool IsDriveBackup { get; set; }

        public DriveItem SelectedDriveItem { get; set; }
    }
}
