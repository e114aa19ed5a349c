using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using BIUCore;
using BIUCore.Event;
using BIUCore.Models;
using Xunit;

namespace BIUCore.Tests
{
    /// <summary>
    /// The job manager's list and queue: listeners hear of added and removed jobs, and a job set
    /// aside while another runs starts once that one has ended.
    /// </summary>
    public class JobQueueTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "BIUCoreQueue_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void JobSetAsideWhileAnotherRunsStartsAfterIt()
        {
            var manager = new UIJobManager(folder);
            var first = new BackupJob { JobName = "First" };
            var second = new BackupJob { JobName = "Second" };
            var order = new List<string>();
            var secondDone = new ManualResetEvent(false);
            first.JobStatus.JobStartEventHandler += (s, e) =>
            {
                manager.SetTempAbortJob(second);
                lock (order) order.Add("second queued while " + (manager.RunningJob == null ? "none" : manager.RunningJob.JobName) + " runs");
            };
            first.JobStatus.JobEndEventHandler += (s, e) => { lock (order) order.Add("first ended"); };
            second.JobStatus.JobStartEventHandler += (s, e) => { lock (order) order.Add("second started"); };
            second.JobStatus.JobEndEventHandler += (s, e) => secondDone.Set();

            manager.ForceStart(first);

            Assert.True(secondDone.WaitOne(5000));
            Assert.Equal(new[] { "second queued while First runs", "first ended", "second started" }, order);
            // No engine runs a job without a target folder: it ends as failed.
            Assert.Equal(UIJobState.Failed, second.JobStatus.UIState);
        }

        [Fact]
        public void ListenersHearOfNewAndDeletedJobsButNotOfUpdates()
        {
            var manager = new UIJobManager(folder);
            var heard = new List<string>();
            manager.JobListModified += (s, e) => heard.Add(e.Type + " " + e.ModifiedJobID);
            var job = new SyncJob { JobName = "Photos" };

            manager.SaveJob(job);
            manager.UpdateJob(job);
            manager.DeleteSyncJob(job);

            Assert.Equal(new[] { "Add " + job.JobID, "Remove " + job.JobID }, heard);
        }
    }
}
