using System.Collections.Generic;

namespace BIUCore.Models
{
    /// <summary>
    /// A backup of whole drives: the drives it holds.
    /// </summary>
    public class DriveBackupJob : BackupJob
    {
        public DriveBackupJob()
        {
            DriveList = new List<DriveItem>();
        }

        public List<DriveItem> DriveList { get; set; }
    }
}
