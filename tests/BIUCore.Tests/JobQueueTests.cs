/*
 * Drives UIJobManager over a fresh temporary folder per test, where the manager keeps its job
 * lists, and watches it only through the JobStart and JobEnd events of each job's JobStatus and
 * through JobListModified. Handlers append to a shared list under a lock and signal a wait handle.
 * Each test waits on that handle, within a time limit, before it asserts on what was recorded and
 * in what order. Jobs come from MakeBackupJob or are built inline, and Dispose removes the folder
 * together with everything the jobs wrote into it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BIUCore;
using BIUCore.Error;
using BIUCore.Event;
using BIUCore.Models;
using Xunit;

namespace BIUCore.Tests
{
    /// <summary>
    /// The job manager's list, queue and schedule: listeners hear of added and removed jobs, a job
    /// set aside while another runs starts once that one has ended, a job force-started stops the
    /// one that runs, and a scheduled job starts once its time has come.
    /// </summary>
    public class JobQueueTests : IDisposable
    {
        /// <summary>
        /// A new Guid per test instance keeps tests from reading each other's saved jobs or target
        /// files.
        /// </summary>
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
            // Runs when First starts, so Second is set aside while First is the running job; the
            // recorded RunningJob name shows this.
            first.JobStatus.JobStartEventHandler += (s, e) =>
            {
                manager.SetTempAbortJob(second);
                // Handlers add under a lock, and the list is read only after the last wait has
                // succeeded.
                lock (order) order.Add("second queued while " + (manager.RunningJob == null ? "none" : manager.RunningJob.JobName) + " runs");
            };
            first.JobStatus.JobEndEventHandler += (s, e) => { lock (order) order.Add("first ended"); };
            second.JobStatus.JobStartEventHandler += (s, e) => { lock (order) order.Add("second started"); };
            second.JobStatus.JobEndEventHandler += (s, e) => secondDone.Set();

            manager.ForceStart(first);

            Assert.True(secondDone.WaitOne(5000));
            // The order shows that Second did not start when it was set aside, only after First
            // had ended.
            Assert.Equal(new[] { "second queued while First runs", "first ended", "second started" }, order);
            // No engine runs a job without a target folder: it ends as failed.
            Assert.Equal(UIJobState.Failed, second.JobStatus.UIState);
        }

        [Fact]
        public void ListenersHearOfNewAndDeletedJobsButNotOfUpdates()
        {
            var manager = new UIJobManager(folder);
            var heard = new List<string>();
            // Each event is recorded as its type followed by the job's id.
            manager.JobListModified += (s, e) => heard.Add(e.Type + " " + e.ModifiedJobID);
            var job = new SyncJob { JobName = "Photos" };

            manager.SaveJob(job);
            // UpdateJob on a saved job must raise nothing, while SaveJob raises Add and
            // DeleteSyncJob raises Remove.
            manager.UpdateJob(job);
            manager.DeleteSyncJob(job);

            Assert.Equal(new[] { "Add " + job.JobID, "Remove " + job.JobID }, heard);
        }
    
        // A backup job of one file in a folder of the test, to a target folder of the test.
        private BackupJob MakeBackupJob(string name)
        {
            string source = Path.Combine(folder, name);
            Directory.CreateDirectory(source);
            // The file holds the job's name, so its size in bytes is the name's length: 5 for
            // Again.
            File.WriteAllText(Path.Combine(source, "a.txt"), name);
            // Every job made here shares one target folder under the test folder.
            var job = new BackupJob { JobName = name, TargetPath = Path.Combine(folder, "target") };
            job.SourceList.Add(new BackupSource { SourcePath = source });
            return job;
        }

        [Fact]
        public void ForceStartStopsTheRunningJobBeforeTheNewOneStarts()
        {
            var manager = new UIJobManager(folder);
            BackupJob old = MakeBackupJob("Old");
            BackupJob next = MakeBackupJob("Next");
            var order = new List<string>();
            var nextDone = new ManualResetEvent(false);
            // Called from Old's start handler, so Next is forced while Old is running.
            old.JobStatus.JobStartEventHandler += (s, e) => manager.ForceStart(next);
            old.JobStatus.JobEndEventHandler += (s, e) => { lock (order) order.Add("old ended " + old.JobStatus.UIState); };
            next.JobStatus.JobStartEventHandler += (s, e) => { lock (order) order.Add("next started"); };
            next.JobStatus.JobEndEventHandler += (s, e) => { lock (order) order.Add("next ended " + next.JobStatus.UIState); nextDone.Set(); };

            manager.ForceStart(old);

            Assert.True(nextDone.WaitOne(5000));
            // Old must end as Ignored before Next starts, and its SucceededCount of zero shows it
            // copied nothing before it was stopped.
            Assert.Equal(new[] { "old ended Ignored", "next started", "next ended Success" }, order);
            Assert.Equal(0, old.JobStatus.SucceededCount);
        }

        [Fact]
        public void JobStartedAgainWhileItRunsRunsOnceAndStopStopsTheRun()
        {
            var manager = new UIJobManager(folder);
            BackupJob job = MakeBackupJob("Twice");
            // Counted with Interlocked.Increment so that only the first start event does the
            // restart and the stop.
            int starts = 0;
            var ended = new ManualResetEvent(false);
            job.JobStatus.JobStartEventHandler += (s, e) =>
            {
                // The user starts the running job again, then stops it.
                if (Interlocked.Increment(ref starts) == 1)
                {
                    manager.ForceStart(job);
                    manager.ForceStop(job);
                }
            };
            job.JobStatus.JobEndEventHandler += (s, e) => ended.Set();

            manager.ForceStart(job);

            Assert.True(ended.WaitOne(5000));
            // Stopping ends the run as Ignored, and starts staying at 1 shows that the second
            // ForceStart did not start the job again.
            Assert.Equal(UIJobState.Ignored, job.JobStatus.UIState);
            Assert.Equal(1, starts);
        }

        [Fact]
        public void EachRunOfAJobCountsOnlyItsOwnFiles()
        {
            var manager = new UIJobManager(folder);
            BackupJob job = MakeBackupJob("Again");
            var counts = new List<string>();
            // An AutoResetEvent clears itself when a wait returns, so the second WaitOne waits for
            // the second end; a ManualResetEvent would stay set and let that wait pass at once.
            var ended = new AutoResetEvent(false);
            job.JobStatus.JobEndEventHandler += (s, e) => { counts.Add(job.JobStatus.SucceededCount + " files, " + job.JobStatus.SucceededSize + " B"); ended.Set(); };

            manager.ForceStart(job);
            Assert.True(ended.WaitOne(5000));
            manager.ForceStart(job);
            Assert.True(ended.WaitOne(5000));

            // Both runs report one file of 5 bytes, so the counters restart with each run; summed
            // counts would give 2 files, 10 B the second time.
            Assert.Equal(new[] { "1 files, 5 B", "1 files, 5 B" }, counts);
        }

        /// <summary>
        /// One case asks for a password only, the other for an archive with HIGH compression only.
        /// </summary>
        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void JobAskingForAPasswordOrAnArchiveEndsFailedAndWritesNothing(bool password, bool archive)
        {
            BackupJob job = MakeBackupJob("Locked");
            job.Option.IsNeedPassword = password;
            job.Option.Password = password ? "s3cret-pass" : null;
            job.Option.IsArchive = archive;
            job.Option.CompressLevel = archive ? CompressLevel.HIGH : CompressLevel.NONE;
            // Starts at E_SUCCESS, so the E_FAIL assert shows the end handler set it from the
            // event.
            ErrorCode result = ErrorCode.E_SUCCESS;
            var done = new ManualResetEvent(false);
            job.JobStatus.JobEndEventHandler += (s, e) => { result = e.Error; done.Set(); };

            new UIJobManager(folder).ForceStart(job);

            Assert.True(done.WaitOne(5000));
            Assert.Equal(ErrorCode.E_FAIL, result);
            Assert.Equal(UIJobState.Failed, job.JobStatus.UIState);
            // MakeBackupJob never creates the target folder, so its absence covers every file the
            // job might have written.
            Assert.False(Directory.Exists(job.TargetPath));
        }

        [Fact]
        public void ScheduledJobWhoseRunHasComeStartsOnceAndItsNextRunIsLater()
        {
            var manager = new UIJobManager(folder);
            // A fixed now is passed to StartDueJobs, so what is due depends on this value and not
            // on the clock.
            DateTime now = new DateTime(2024, 3, 5, 12, 0, 0);
            // The daily time of day is one hour before now's, so today's run fell an hour ago; the
            // schedule starts two days back.
            var daily = new JobScheduleOption { ScheduleType = JobScheduleType.DAILY, Daily = new ScheduleDaily { StartTime = now.AddDays(-2).AddHours(-1) } };
            var due = new SyncJob { JobName = "Due", CreatedTime = now.AddDays(-3), JobScheduleOption = daily };
            // Paused has the same schedule and age as Due but IsActived false, so it must not
            // start.
            var paused = new SyncJob { JobName = "Paused", CreatedTime = now.AddDays(-3), JobScheduleOption = daily, IsActived = false };
            // Later was created a minute ago, after today's run time an hour ago, so it is
            // expected to have no run due yet.
            var notYet = new SyncJob { JobName = "Later", CreatedTime = now.AddMinutes(-1), JobScheduleOption = daily };
            var started = new List<string>();
            var ended = new ManualResetEvent(false);
            foreach (SyncJob job in new[] { due, paused, notYet })
            {
                manager.SaveJob(job);
                // All three jobs record their start, so any wrong start shows in the list.
                job.JobStatus.JobStartEventHandler += (s, e) => { lock (started) started.Add(e.Job.JobName); };
            }
            due.JobStatus.JobEndEventHandler += (s, e) => ended.Set();

            manager.StartDueJobs(now);
            Assert.True(ended.WaitOne(5000));
            // A minute later Due has already run at now, and its next daily run is not until the
            // next day, so nothing should start.
            manager.StartDueJobs(now.AddMinutes(1));
            // No job should start here, so there is no end to wait for; the pause gives a wrong
            // start time to be recorded.
            Thread.Sleep(200);

            Assert.Equal(new[] { "Due" }, started);
            // A new manager over the same folder reads the saved list, so LastRunTime is checked
            // as stored and not as held in memory.
            SyncJob read = new UIJobManager(folder).SyncJobList.Single(j => j.JobID == due.JobID);
            Assert.Equal(now, read.LastRunTime);
            // With now at 12:00 and the schedule at 11:00, the next run is the next day at 11:00,
            // 23 hours after now.
            Assert.Equal(now.Date.AddDays(1) + daily.Daily.StartTime.TimeOfDay, read.JobScheduleOption.GetNextRunTime(read.LastRunTime));
        }
    }
}
