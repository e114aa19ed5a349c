// Stands in for the native backup engine's backup to a folder. The stand-in engine writes a backup
// set in the layout RestoreRunner reads: the files uncompressed in the set's data folder
// <TargetPath>\<JobID> (a snapshot's <TargetPath>\<JobName>), each under its original path with the drive colon and leading separators
// dropped (C:\Docs\a.txt is stored as <data folder>\C\Docs\a.txt), and the job's settings beside
// them as the set's index (named as its folder: <JobID>.nbi, a snapshot's <JobName>.nbi; the Job-format index
// that 042's parser and restore read).
// A run writes over the set of the run before. An online job to the maker's cloud uploads its files in the
// same layout to the folder named after the job in the signed-in account's storage (without the index).
// It neither compresses nor encrypts: a job that asks for an archive or a password is not run here.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using BIUCore.Cloud;
using BIUCore.Error;
using BIUCore.Models;

namespace BIUCore.Core
{
    /// <summary>
    /// Copies the files and folders of a backup job's sources into its backup set and reports the
    /// counts, sizes, current item, progress and remaining time on the job's status.
    /// </summary>
    internal class BackupRunner : IJobRunner
    {
        private readonly BackupJob job;
        private volatile bool stopped;

        public BackupRunner(BackupJob job)
        {
            this.job = job;
            FailedFiles = new List<FailedFile>();
        }

        public List<FailedFile> FailedFiles { get; private set; }

        /// <summary>
        /// Whether the job writes plain files to a folder (a disk or a network share) or to the maker's
        /// cloud: not to a disc nor to another online service, and neither as an archive nor with a password.
        /// </summary>
        public static bool CanRun(BackupJob job)
        {
            if (job == null || job.Type == JobType.ODDBackupJob || string.IsNullOrEmpty(job.JobName)
                || (job.Option != null && (job.Option.IsArchive || job.Option.IsNeedPassword)))
                return false;
            if (IsOnline(job))
                return job.ExtendJobTarget != null && CloudHelper.GetCloudNameByOnlineTarget(job.ExtendJobTarget.OnlineTarget, null) == "Ellemex Cloud";
            if (string.IsNullOrEmpty(job.TargetPath))
                return false;
            try
            {
                return Path.IsPathRooted(job.TargetPath);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>An online job names the account it backs up to.</summary>
        private static bool IsOnline(BackupJob job)
        {
            return job.Option != null && !string.IsNullOrEmpty(job.Option.OnlineUserEmail);
        }

        public void Stop()
        {
            stopped = true;
        }

        public ErrorCode Run()
        {
            JobStatus status = job.JobStatus;
            status.SucceededCount = 0;
            status.SucceededSize = 0;
            bool online = IsOnline(job);
            string dataFolder = online ? job.JobName : RestorePointManager.GetBackupDataFolder(job);

            // Each file to back up, with the place it goes to.
            var items = new List<KeyValuePair<string, string>>();
            if (job.SourceList != null)
            {
                foreach (BackupSource source in job.SourceList)
                {
                    if (string.IsNullOrEmpty(source.SourcePath))
                        continue;
                    if (File.Exists(source.SourcePath))
                    {
                        items.Add(new KeyValuePair<string, string>(source.SourcePath, RestoreRunner.StoredPath(dataFolder, source.SourcePath)));
                    }
                    else if (Directory.Exists(source.SourcePath))
                    {
                        foreach (string file in Directory.GetFiles(source.SourcePath, "*", SearchOption.AllDirectories))
                            items.Add(new KeyValuePair<string, string>(file, RestoreRunner.StoredPath(dataFolder, file)));
                    }
                    else
                    {
                        FailedFiles.Add(new FailedFile { FilePath = source.SourcePath, Message = "Not found" });
                    }
                }
            }
            if (items.Count == 0)
                return ErrorCode.SourceFolderNotFound;

            // An online job's account must be the one signed in to the maker's cloud.
            Action<string, string> upload = null;
            if (online)
            {
                var cloud = DataManager.MyCloudInstance as MyCloud;
                upload = cloud != null && string.Equals(cloud.GetEmail(), job.Option.OnlineUserEmail, StringComparison.OrdinalIgnoreCase) ? cloud.StartUpload() : null;
                if (upload == null)
                    return ErrorCode.E_FAIL;
            }
            try
            {
                if (!online)
                    Directory.CreateDirectory(dataFolder);
            }
            catch (Exception ex)
            {
                BackItUp.NLogger.LogHelper.DefaultLogger.Error("Backup set " + dataFolder + " cannot be made", ex);
                return ErrorCode.TargetFolderNotFound;
            }

            if (!Copy(status, items, FailedFiles, () => stopped, upload))
                return ErrorCode.ERR_USER_ABORT;
            if (online)
                return Result(status, FailedFiles);

            // The set's index: the job's settings, as the restore reads a backup set of the Job format.
            string jobFilePath = job.JobFilePath;
            string indexFile = Path.Combine(dataFolder, Path.GetFileName(dataFolder) + ".nbi");
            try
            {
                new JobLoader().Save(job, indexFile);
            }
            catch (Exception ex)
            {
                BackItUp.NLogger.LogHelper.DefaultLogger.Error("Index of backup set " + dataFolder + " cannot be written", ex);
                FailedFiles.Add(new FailedFile { FilePath = indexFile, Message = ex.Message });
            }
            finally
            {
                job.JobFilePath = jobFilePath;
            }
            return Result(status, FailedFiles);
        }

        /// <summary>
        /// Copies each file to its place (or hands it to the copy given), reporting the counts, sizes,
        /// current item, progress and remaining time on the status; false when stopped before the end.
        /// </summary>
        internal static bool Copy(JobStatus status, List<KeyValuePair<string, string>> items, List<FailedFile> failedFiles, Func<bool> isStopped, Action<string, string> copy = null)
        {
            long totalSize = 0;
            foreach (var item in items)
                totalSize += new FileInfo(item.Key).Length;
            status.TotalCount = items.Count;
            status.TotalSize = totalSize;

            var clock = Stopwatch.StartNew();
            long doneSize = 0;
            for (int i = 0; i < items.Count; i++)
            {
                if (isStopped())
                    return false;
                string source = items[i].Key;
                string target = items[i].Value;
                status.CurrentItem = source;
                long size = new FileInfo(source).Length;
                try
                {
                    if (copy != null)
                    {
                        copy(source, target);
                    }
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        File.Copy(source, target, true);
                    }
                    status.SucceededCount = status.SucceededCount + 1;
                    status.SucceededSize = status.SucceededSize + size;
                }
                catch (Exception ex)
                {
                    BackItUp.NLogger.LogHelper.DefaultLogger.Error("Copy of " + source + " failed", ex);
                    failedFiles.Add(new FailedFile { FilePath = source, Message = ex.Message });
                }
                doneSize += size;
                status.FinishedCount = i + 1;
                status.Progress = (int)(totalSize > 0 ? doneSize * 100 / totalSize : (i + 1) * 100L / items.Count);
                status.RemainingTime = doneSize > 0 ? (long)(clock.Elapsed.TotalSeconds * (totalSize - doneSize) / doneSize) : 0;
            }
            return true;
        }

        /// <summary>Success when nothing failed; partial success when some files went through.</summary>
        internal static ErrorCode Result(JobStatus status, List<FailedFile> failedFiles)
        {
            if (failedFiles.Count == 0)
                return ErrorCode.E_SUCCESS;
            return status.SucceededCount > 0 ? ErrorCode.PartialSuccess : ErrorCode.ExceptionHasHappeneed;
        }
    }
}
