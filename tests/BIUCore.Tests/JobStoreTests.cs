/*
 * Checks that jobs saved through one UIJobManager on a folder are found by a new manager on the
 * same folder, so each assertion reads what was stored and not what a live instance holds in
 * memory. Each test instance gets its own temporary folder, and Dispose deletes it with its
 * contents, so no test sees another's jobs.
 */
using System;
using System.IO;
using System.Linq;
using BIUCore;
using BIUCore.Models;
using Xunit;

namespace BIUCore.Tests
{
    public class JobStoreTests : IDisposable
    {
        /// <summary>
        /// The Guid in "N" format is 32 hex digits without hyphens, so every test instance gets a
        /// folder name of its own.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "BIUCoreTests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void SavedJobsAreReadBackWithTheirSettings()
        {
            var backup = new BackupJob
            {
                JobName = "Documents",
                JobTarget = JobTarget.NAS,
                TargetPath = @"\\nas\backup",
                JobScheduleOption = new JobScheduleOption
                {
                    ScheduleType = JobScheduleType.MONTHLY,
                    Monthly = new ScheduleMonthly { MonthlyMode = MonthlyMode.NthWeekOfMonth, NthWeekOfMonth = WeekOfMonth.LAST, DayOfWeek = DayOfWeek.Sunday, StartTime = new DateTime(2024, 1, 1, 3, 0, 0) }
                }
            };
            var sync = new SyncJob { JobName = "Photos", LeftPath = @"C:\Photos", RightPath = @"E:\Photos" };
            // The backup goes through a manager that is dropped at once and the sync job through a
            // second one, so the reload shows that one manager's writes keep jobs that another
            // wrote.
            new UIJobManager(folder).SaveJob(backup);
            var first = new UIJobManager(folder);
            first.SaveJob(sync);
            // The changed path reaches the store only through UpdateJob; the final assertion
            // expects F:\Photos and not E:\Photos.
            sync.RightPath = @"F:\Photos";
            first.UpdateJob(sync);

            var manager = new UIJobManager(folder);

            BackupJob readBackup = manager.BackupJobList.Single();
            Assert.Equal(backup.JobID, readBackup.JobID);
            Assert.Equal(JobTarget.NAS, readBackup.JobTarget);
            Assert.Equal(@"\\nas\backup", readBackup.TargetPath);
            // The job was saved with MONTHLY and LAST but is compared with Monthly and Last, so
            // these assertions pass only if each pair names the same enum value.
            Assert.Equal(JobScheduleType.Monthly, readBackup.JobScheduleOption.ScheduleType);
            Assert.Equal(WeekOfMonth.Last, readBackup.JobScheduleOption.Monthly.NthWeekOfMonth);
            Assert.Equal(DayOfWeek.Sunday, readBackup.JobScheduleOption.Monthly.DayOfWeek);
            Assert.Equal(@"F:\Photos", manager.SyncJobList.Single().RightPath);
        }

        [Fact]
        public void DeletedJobIsGoneAfterReload()
        {
            var job = new BackupJob { JobName = "Old" };
            var manager = new UIJobManager(folder);
            manager.SaveJob(job);

            // The delete goes through the manager that saved the job, and a new manager then shows
            // that the job is gone from storage too.
            manager.DeleteBackupJob(job);

            Assert.Empty(new UIJobManager(folder).BackupJobList);
        }
    }
}
