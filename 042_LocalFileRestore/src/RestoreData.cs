using System;
using System.Collections;
using System.Collections.Generic;

namespace LocalFileRestore
{
    /// <summary>
    /// Carries what was read from a backup file together with the user's restore choices.
    /// RunnerFactory picks a runner by Version, and that runner copies these fields onto a new
    /// restore job.
    /// </summary>
    public class RestoreData
    {
        public String FilePath { get; set; }

        /// <summary>
        /// Path to *.nbi/*.nbix file.
        /// </summary>
        public String NbiFilePath { get; set; }

        /// <summary>
        /// Path to *.nbix file.
        /// Only present in newer version backup(>0.8)
        /// </summary>
        public String NbixFilePath { get; set; }

        /// <summary>
        /// Backup target associated to the backup file.
        /// </summary>
        public String BackupTarget { get; set; }
        public String OldDescription { get; set; }

        /// <summary>
        /// Each entry becomes one selected item in the restore job. Runners enumerate this list
        /// directly, so it must be set before Start; an empty list selects nothing.
        /// </summary>
        public IList<String> RootFolderList { get; set; }

        /// <summary>
        /// Selects the optical job target in every runner except NbixDataRestore, which always uses
        /// the local target.
        /// </summary>
        public Boolean IsCD { get; set; }
        public Boolean IsOldVersion { get; set; }

        /// <summary>
        /// For restore run drive image backup file.
        /// </summary>
        public List<BIUCore.Models.DriveItem> DriveItemList { get; set; }
        /// <summary>
        /// For restore run drive image backup file.
        /// The drive to restore. Relative with backup run Key.
        /// </summary>
        public BIUCore.Models.DriveItem SelectedDrive { get; set; }

        /// <summary>
        /// Missing backup version or the backup run 0.6 not contai version.
        /// </summary>
        public int OldVersionNumber { get; set; }

        public String BackupArchivePath { get; set; }

        public String TargetPath { get; set; }

        public String JobName { get; set; }

        public DateTime BackupDate { get; set; }

        /// <summary>
        /// Decides which runner class RunnerFactory creates.
        /// </summary>
        public DataVersion Version { get; set; }

        /// <summary>
        /// Password protection for the output restore data.
        /// </summary>
        public Boolean IsNeedPassword { get; set; }
        public String Password { get; set; }

        /// <summary>
        /// Compression level for the output restore data.
        /// </summary>
        public BIUCore.Models.CompressLevel CompressLevel { get; set; }

        /// <summary>
        /// DataFileParser.Parse sets this to the parser that produced this object.
        /// </summary>
        public Model.BaseNbiFileParser Parser { get; set; }

        /// <summary>
        /// Writes the main fields to the debug log. RootFolderList, the drive items and the
        /// password settings are not logged.
        /// </summary>
        public void  Debug()
        {
            BackItUp.NLogger.LogHelper.DefaultLogger.Debug("====**** RestoreData ****====");
            BackItUp.NLogger.LogHelper.DefaultLogger.DebugFormat("RestoreData.FilePath:{0}", FilePath);
            BackItUp.NLogger.LogHelper.DefaultLogger.DebugFormat("RestoreData.NbiFilePath:{0}", NbiFilePath);
            BackItUp.NLogger.LogHelper.DefaultLogger.DebugFormat("RestoreData.NbixFilePath:{0}", NbixFilePath);
            BackItUp.NLogger.LogHelper.DefaultLogger.DebugFormat("RestoreData.TargetPath:{0}", TargetPath);
            BackItUp.NLogger.LogHelper.DefaultLogger.DebugFormat("RestoreData.JobName:{0}", JobName);
            BackItUp.NLogger.LogHelper.DefaultLogger.DebugFormat("RestoreData.BackupDate:{0}", BackupDate);
            BackItUp.NLogger.LogHelper.DefaultLogger.DebugFormat("RestoreData.Version:{0}", Version);
            BackItUp.NLogger.LogHelper.DefaultLogger.DebugFormat("RestoreData.IsOldVersion:{0}", IsOldVersion);
            BackItUp.NLogger.LogHelper.DefaultLogger.DebugFormat("RestoreData.IsCD:{0}", IsCD);
            BackItUp.NLogger.LogHelper.DefaultLogger.DebugFormat("RestoreData.OldVersionNumber:{0}", OldVersionNumber);
            BackItUp.NLogger.LogHelper.DefaultLogger.DebugFormat("RestoreData.CompressLevel:{0}", CompressLevel);
            BackItUp.NLogger.LogHelper.DefaultLogger.Debug("====**** RestoreData ****====");
        }
    }
}
