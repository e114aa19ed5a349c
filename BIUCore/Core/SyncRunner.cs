// Stands in for the native backup engine's folder sync. A sync job copies between its left and
// right folders as its sync type says: from the left to the right (from the right to the left for
// the right-to-left types) each file that the other side lacks or holds in another version, a
// mirror also deleting what the source side lacks; the two-way types copy each file that the other
// side lacks or holds in an older version, both ways. Nothing is deleted two-way: with no record of
// the last run, a file on one side only is taken as new there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BIUCore.Error;
using BIUCore.Models;

namespace BIUCore.Core
{
    /// <summary>
    /// Syncs a sync job's two folders and reports the counts, sizes, current item, progress and
    /// remaining time on the job's status, as a backup does.
    /// </summary>
    internal class SyncRunner : IJobRunner
    {
        private readonly SyncJob job;
        private volatile bool stopped;

        public SyncRunner(SyncJob job)
        {
            this.job = job;
            FailedFiles = new List<FailedFile>();
        }

        public List<FailedFile> FailedFiles { get; private set; }

        /// <summary>Whether the job names both its folders.</summary>
        public static bool CanRun(SyncJob job)
        {
            return job != null && !string.IsNullOrEmpty(job.LeftPath) && !string.IsNullOrEmpty(job.RightPath);
        }

        public void Stop()
        {
            stopped = true;
        }

        public ErrorCode Run()
        {
            job.JobStatus.SucceededCount = 0;
            job.JobStatus.SucceededSize = 0;
            SyncOption option = job.SyncOption ?? new SyncOption();
            SyncType type = option.SyncType;
            bool twoWay = type == SyncType.Sync11 || type == SyncType.TwoWay || type == SyncType.TwoWayMerge || type == SyncType.Oto_Synchronize;
            bool toLeft = type == SyncType.SyncRightToLeft || type == SyncType.RightToLeft || type == SyncType.RightToLeft_Mirror;
            bool mirror = !twoWay && (option.SyncMode == SyncMode.SyncMirror || type == SyncType.SyncMirror || type == SyncType.MirrorRight
                || type == SyncType.LeftToRight_Mirror || type == SyncType.RightToLeft_Mirror || type == SyncType.OneWayPrimaryToBackup);
            string from = toLeft ? job.RightPath : job.LeftPath;
            string to = toLeft ? job.LeftPath : job.RightPath;
            if (!Directory.Exists(from) || (twoWay && !Directory.Exists(to)))
                return ErrorCode.SourceFolderNotFound;

            if (mirror && Directory.Exists(to))
            {
                foreach (string file in Directory.GetFiles(to, "*", SearchOption.AllDirectories).Where(f => !File.Exists(Path.Combine(from, Relative(to, f)))))
                    Remove(file, () => File.Delete(file));
                foreach (string folder in Directory.GetDirectories(to, "*", SearchOption.AllDirectories).Where(f => !Directory.Exists(Path.Combine(from, Relative(to, f)))).OrderByDescending(f => f.Length))
                    Remove(folder, () => Directory.Delete(folder));
            }

            var items = new List<KeyValuePair<string, string>>();
            AddChanged(from, to, twoWay, items);
            if (twoWay)
                AddChanged(to, from, true, items);
            if (!BackupRunner.Copy(job.JobStatus, items, FailedFiles, () => stopped))
                return ErrorCode.ERR_USER_ABORT;
            return BackupRunner.Result(job.JobStatus, FailedFiles);
        }

        private static string Relative(string folder, string path)
        {
            return path.Substring(folder.Length).TrimStart('\\', '/');
        }

        /// <summary>Each file of the folder that the other folder lacks or holds in another version (only an older one, where newerOnly).</summary>
        private static void AddChanged(string from, string to, bool newerOnly, List<KeyValuePair<string, string>> items)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var source = new FileInfo(file);
                var target = new FileInfo(Path.Combine(to, Relative(from, file)));
                if (!target.Exists || source.LastWriteTimeUtc > target.LastWriteTimeUtc
                    || (!newerOnly && (source.LastWriteTimeUtc != target.LastWriteTimeUtc || source.Length != target.Length)))
                    items.Add(new KeyValuePair<string, string>(file, target.FullName));
            }
        }

        private void Remove(string path, Action remove)
        {
            try
            {
                remove();
            }
            catch (Exception ex)
            {
                BackItUp.NLogger.LogHelper.DefaultLogger.Error("Sync cannot delete " + path, ex);
                FailedFiles.Add(new FailedFile { FilePath = path, Message = ex.Message });
            }
        }
    }
}
