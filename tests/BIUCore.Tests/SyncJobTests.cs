using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
            var manager = new UIJobManager(folder);
            manager.SaveJob(new SyncJob { JobName = "Sync 1", LeftPath = folder, RightPath = folder });
            var job = new SyncJob { LeftPath = folder, RightPath = Path.Combine(folder, "Copy") };
            job.JobName = manager.GetUniqueJobName(job);
            var disks = new Dictionary<string, Dictionary<string, string>>
            {
                { Path.GetPathRoot(folder).ToLowerInvariant(), new Dictionary<string, string> { { "VolumeSerialNumber", "1A2B3C4D" } } }
            };
            SyncJob.FillLogicalDiskInfo(job, disks);

            Assert.Equal(ErrorCode.OK, manager.AddSyncJob(job));
            manager.DeactiveJob(job);

            SyncJob read = new UIJobManager(folder).SortedSyncJobList.Single(j => j.JobID == job.JobID);
            Assert.Equal("Sync 2", read.JobName);
            Assert.False(read.IsActived);
            Assert.Equal("1A2B3C4D", read.RightPathInfo.VolumeSerialNumber);
            Assert.Null(read.LeftPathInfo);
        }
    }
}
