using System;
using System.IO;
using BackItUp.NLogger;
using BIUCore.Models;
using RenviDor;

namespace BIUCore.Migration
{
    /// <summary>
    /// Reads the backup files of the old engine as jobs of this program, for restoring from them.
    /// The engine opens the file; the job takes its name, place and time from the file. Where the
    /// engine is not installed or cannot open the file, the result is null.
    /// </summary>
    public static class RestorePointMigration
    {
        public static Job ParseOldJob(string path)
        {
            return Migrate(() => BaseMigration.ParseOldJob(READ_DATA_TYPES.RD_READ_CONFIG, path, false), new BackupJob(), path);
        }

        public static Job ParseOldDataJob(string path)
        {
            return Migrate(() => BaseMigration.ParseOldDataJob(READ_DATA_TYPES.RD_READ_CONFIG, path, false), new BackupJob(), path);
        }

        public static Job ParseDriveBackupJob(string path)
        {
            return Migrate(() => BaseMigration.ParseDriveBackupJob(READ_DATA_TYPES.RD_READ_CONFIG, path, false), new DriveBackupJob(), path);
        }

        private static Job Migrate(Func<MigratedJob> open, BackupJob job, string path)
        {
            try
            {
                if (open().JobData == null)
                    return null;
            }
            catch (Exception ex)
            {
                LogHelper.DefaultLogger.Error("The old backup engine cannot open " + path, ex);
                return null;
            }
            job.JobName = Path.GetFileNameWithoutExtension(path);
            job.TargetPath = Path.GetDirectoryName(path);
            job.LastRunTime = File.GetLastWriteTime(path);
            job.OldVersionNumber = 2;
            return job;
        }
    }
}
