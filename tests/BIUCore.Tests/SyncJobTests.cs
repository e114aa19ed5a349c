/*
 * Checks that a sync job keeps its name, volume info and paused state across managers, and that
 * running a job leaves both folders as its SyncType requires. The job store and the synced folders
 * all sit under one temporary folder for each test instance, so Dispose removes both.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BIUCore;
using BIUCore.Error;
using BIUCore.Models;
using Xunit;

namespace BIUCore.Tests
{
    public class SyncJobTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "BIUCoreSync_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void SavedSyncJobKeepsItsNameVolumeAndPausedState()
        {
            // The saved "Sync 1" is already taken, so GetUniqueJobName gives the new job "Sync 2".
            var manager = new UIJobManager(folder);
            manager.SaveJob(new SyncJob { JobName = "Sync 1", LeftPath = folder, RightPath = folder });
            var job = new SyncJob { LeftPath = folder, RightPath = Path.Combine(folder, "Copy") };
            job.JobName = manager.GetUniqueJobName(job);
            var disks = new Dictionary<string, Dictionary<string, string>>
            {
                { Path.GetPathRoot(folder).ToLowerInvariant(), new Dictionary<string, string> { { "VolumeSerialNumber", "1A2B3C4D" } } }
            };
            // The table is keyed by the lower-case path root and holds a volume serial number; the
            // reread expects RightPathInfo to carry it and LeftPathInfo to stay null.
            SyncJob.FillLogicalDiskInfo(job, disks);

            Assert.Equal(ErrorCode.OK, manager.AddSyncJob(job));
            // DeactiveJob stores the paused state, which the reread shows as IsActived false.
            manager.DeactiveJob(job);

            SyncJob read = new UIJobManager(folder).SortedSyncJobList.Single(j => j.JobID == job.JobID);
            Assert.Equal("Sync 2", read.JobName);
            Assert.False(read.IsActived);
            Assert.Equal("1A2B3C4D", read.RightPathInfo.VolumeSerialNumber);
            Assert.Null(read.LeftPathInfo);
        }
    
        // The folder's entries below it, folders with a slash and files with their text.
        private static string Describe(string root)
        {
            // Paths are cut to their part below root, which assumes root has no trailing
            // separator, and are sorted ordinally; for example, left holding a.txt and sub/b.txt
            // gives "a.txt=A|sub/|sub/b.txt=B".
            return string.Join("|", Directory.GetFileSystemEntries(root, "*", SearchOption.AllDirectories)
                .Select(p => p.Substring(root.Length + 1).Replace('\\', '/') + (Directory.Exists(p) ? "/" : "=" + File.ReadAllText(p)))
                .OrderBy(p => p, StringComparer.Ordinal));
        }

        /// <summary>
        /// Left holds a.txt and sub/b.txt; right holds an older sub/b.txt and old/c.txt.
        /// LeftToRight copies two files and keeps old/, Mirror copies the same two and removes
        /// old/, and Sync11 also copies c.txt back to the left, three in all.
        /// </summary>
        [Theory]
        [InlineData(SyncType.SyncLeftToRight, 2, "a.txt=A|sub/|sub/b.txt=B", "a.txt=A|old/|old/c.txt=C|sub/|sub/b.txt=B")]
        [InlineData(SyncType.SyncMirror, 2, "a.txt=A|sub/|sub/b.txt=B", "a.txt=A|sub/|sub/b.txt=B")]
        [InlineData(SyncType.Sync11, 3, "a.txt=A|old/|old/c.txt=C|sub/|sub/b.txt=B", "a.txt=A|old/|old/c.txt=C|sub/|sub/b.txt=B")]
        public void SyncLeavesTheFoldersAsItsTypeAsks(SyncType type, int copied, string left, string right)
        {
            var job = new SyncJob { JobName = "Sync", LeftPath = Path.Combine(folder, "left"), RightPath = Path.Combine(folder, "right") };
            job.SyncOption.SyncType = type;
            Directory.CreateDirectory(Path.Combine(job.LeftPath, "sub"));
            Directory.CreateDirectory(Path.Combine(job.RightPath, "sub"));
            Directory.CreateDirectory(Path.Combine(job.RightPath, "old"));
            File.WriteAllText(Path.Combine(job.LeftPath, "a.txt"), "A");
            File.WriteAllText(Path.Combine(job.LeftPath, "sub", "b.txt"), "B");
            File.WriteAllText(Path.Combine(job.RightPath, "sub", "b.txt"), "older B");
            // Backdating the right b.txt makes the left copy the newer one, so every type replaces
            // "older B" with "B".
            File.SetLastWriteTimeUtc(Path.Combine(job.RightPath, "sub", "b.txt"), DateTime.UtcNow.AddDays(-1));
            File.WriteAllText(Path.Combine(job.RightPath, "old", "c.txt"), "C");
            // The result starts as E_FAIL, so a job whose end handler never runs cannot pass as a
            // success.
            ErrorCode result = ErrorCode.E_FAIL;
            var done = new ManualResetEvent(false);
            job.JobStatus.JobEndEventHandler += (s, e) => { result = e.Error; done.Set(); };

            new UIJobManager(folder).ForceStart(job);

            // WaitOne returns false if the job has not ended within five seconds, which fails the
            // test instead of hanging it.
            Assert.True(done.WaitOne(5000));
            Assert.Equal(ErrorCode.E_SUCCESS, result);
            Assert.Equal(copied, job.JobStatus.SucceededCount);
            Assert.Equal(left, Describe(job.LeftPath));
            Assert.Equal(right, Describe(job.RightPath));
        }
    }
}
