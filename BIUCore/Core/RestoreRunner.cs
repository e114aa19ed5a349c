// Stands in for the native backup engine's restore of a local backup set. The stand-in engine keeps
// a backup set's files uncompressed in its data folder (the folder of its index files, else the
// job's BackupTarget), each under its original path with the drive colon and leading separators
// dropped: C:\Docs\a.txt is stored as <data folder>\C\Docs\a.txt.
using System;
using System.Collections.Generic;
using System.IO;
using BIUCore.Error;
using BIUCore.Models;

namespace BIUCore.Core
{
    /// <summary>
    /// Copies the items that a restore job selected from its backup set to the job's TargetPath
    /// (keeping their stored paths below it) or, where TargetPath is empty, back to their original
    /// paths, and reports the counts, sizes, current item and progress on the job's status.
    /// </summary>
    internal class RestoreRunner : IJobRunner
    {
        private readonly RestoreJob job;
        private volatile bool stopped;

        public RestoreRunner(RestoreJob job)
        {
            this.job = job;
            FailedFiles = new List<FailedFile>();
        }

        /// <summary>The files that could not be restored.</summary>
        public List<FailedFile> FailedFiles { get; private set; }

        public void Stop()
        {
            stopped = true;
        }

        /// <summary>The place of an original path in a backup set's data folder.</summary>
        public static string StoredPath(string dataFolder, string originalPath)
        {
            string relative = originalPath.Replace(":", string.Empty).TrimStart('\\', '/');
            return relative.Length == 0 ? dataFolder : Path.Combine(dataFolder, relative);
        }

        public ErrorCode Run()
        {
            JobStatus status = job.JobStatus;
            string dataFolder = !string.IsNullOrEmpty(job.BackupArchivePath) && Directory.Exists(job.BackupArchivePath)
                ? job.BackupArchivePath : job.BackupTarget;

            // Each file to restore, with the place it goes to.
            var items = new List<KeyValuePair<string, string>>();
            long totalSize = 0;
            if (!string.IsNullOrEmpty(dataFolder) && Directory.Exists(dataFolder) && job.SelectedFileList != null)
            {
                foreach (RestoreFile selected in job.SelectedFileList)
                {
                    string stored = StoredPath(dataFolder, selected.FilePath);
                    if (File.Exists(stored))
                    {
                        items.Add(new KeyValuePair<string, string>(stored, Destination(dataFolder, stored, selected.FilePath, stored)));
                    }
                    else if (Directory.Exists(stored))
                    {
                        foreach (string file in Directory.GetFiles(stored, "*", SearchOption.AllDirectories))
                            items.Add(new KeyValuePair<string, string>(file, Destination(dataFolder, file, selected.FilePath, stored)));
                    }
                }
            }
            if (items.Count == 0)
                return ErrorCode.SourceFolderNotFound;

            foreach (var item in items)
                totalSize += new FileInfo(item.Key).Length;
            status.TotalCount = items.Count;
            status.TotalSize = totalSize;

            bool overwrite = job.RestoreOption == null || job.RestoreOption.ConflictOpt == ConflictOption.Overwrite;
            long doneSize = 0;
            for (int i = 0; i < items.Count; i++)
            {
                if (stopped)
                    return ErrorCode.ERR_USER_ABORT;
                string source = items[i].Key;
                string target = items[i].Value;
                status.CurrentItem = target;
                long size = new FileInfo(source).Length;
                try
                {
                    if (overwrite || !File.Exists(target))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        File.Copy(source, target, true);
                    }
                    status.SucceededCount = status.SucceededCount + 1;
                    status.SucceededSize = status.SucceededSize + size;
                }
                catch (Exception ex)
                {
                    BackItUp.NLogger.LogHelper.DefaultLogger.Error("Restore of " + source + " failed", ex);
                    FailedFiles.Add(new FailedFile { FilePath = target, Message = ex.Message });
                }
                doneSize += size;
                status.Progress = (int)(totalSize > 0 ? doneSize * 100 / totalSize : (i + 1) * 100L / items.Count);
            }
            if (FailedFiles.Count == 0)
                return ErrorCode.E_SUCCESS;
            return status.SucceededCount > 0 ? ErrorCode.PartialSuccess : ErrorCode.ExceptionHasHappeneed;
        }

        private string Destination(string dataFolder, string storedFile, string selectedPath, string storedSelected)
        {
            if (string.IsNullOrEmpty(job.TargetPath))
            {
                string below = storedFile.Substring(storedSelected.Length).TrimStart('\\', '/');
                return below.Length == 0 ? selectedPath : Path.Combine(selectedPath, below);
            }
            return Path.Combine(job.TargetPath, storedFile.Substring(dataFolder.Length).TrimStart('\\', '/'));
        }
    }
}
