using System;
using System.IO;
using BackItUp.NLogger;
using BIUCore.Models;

namespace BIUCore
{
    /// <summary>
    /// A backup job's restore points and data at its target. A copy job's backup data lies in the
    /// folder named after its ID under its target path (a snapshot's, after its name); each run's
    /// catalogue (.nbi/.nji) there is a restore point.
    /// </summary>
    public class RestorePointManager
    {
        private static readonly string[] catalogPatterns = { "*.nbi", "*.nji" };

        /// <summary>The folder of the job's backup data; null when the job has no target path.</summary>
        public static string GetBackupDataFolder(BackupJob job)
        {
            if (job == null || string.IsNullOrEmpty(job.TargetPath))
                return null;
            return Path.Combine(job.TargetPath, job.IsSnapshotBackup && !string.IsNullOrEmpty(job.JobName) ? job.JobName : job.JobID);
        }

        /// <summary>Whether the job file is the old engine's catalogue rather than this program's settings file (.xml).</summary>
        public bool IsOldJobFormat(string jobFilePath)
        {
            return !string.IsNullOrEmpty(jobFilePath) &&
                !string.Equals(Path.GetExtension(jobFilePath), ".xml", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Deletes the catalogues of the job's runs, so no restore point of it is offered.</summary>
        public void DeleteAllRestorePoint(BackupJob job)
        {
            string folder = GetBackupDataFolder(job);
            if (folder == null || !Directory.Exists(folder))
                return;
            foreach (string pattern in catalogPatterns)
            {
                foreach (string file in Directory.GetFiles(folder, pattern, SearchOption.AllDirectories))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.DefaultLogger.Error("Cannot delete restore point " + file, ex);
                    }
                }
            }
        }

        /// <summary>Deletes the job's backup data folder with all it holds.</summary>
        public void DeleteBackUpData(BackupJob job)
        {
            string folder = GetBackupDataFolder(job);
            if (folder == null || !Directory.Exists(folder))
                return;
            try
            {
                Directory.Delete(folder, true);
            }
            catch (Exception ex)
            {
                LogHelper.DefaultLogger.Error("Cannot delete backup data " + folder, ex);
            }
        }
    }
}
