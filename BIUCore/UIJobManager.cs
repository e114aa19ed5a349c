using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BackItUp.NLogger;
using BIUCore.Core;
using BIUCore.Error;
using BIUCore.Models;

namespace BIUCore
{
    /// <summary>
    /// The user's backup and sync jobs. Each job's settings are stored in its own file
    /// (JobID.xml) in the jobs folder and read back from there.
    /// </summary>
    public class UIJobManager
    {
        private readonly JobLoader loader = new JobLoader();
        private readonly string jobsFolder;
        private readonly List<Job> jobs = new List<Job>();
        private readonly Dictionary<Job, RestoreRunner> runners = new Dictionary<Job, RestoreRunner>();

        public UIJobManager(string jobsFolder)
        {
            this.jobsFolder = jobsFolder;
            Load();
        }

        public List<BackupJob> BackupJobList
        {
            get { lock (jobs) return jobs.OfType<BackupJob>().ToList(); }
        }

        public List<SyncJob> SyncJobList
        {
            get { lock (jobs) return jobs.OfType<SyncJob>().ToList(); }
        }

        /// <summary>Stores the job's settings, adding it to the list when it is new.</summary>
        public void SaveJob(Job job)
        {
            if (job == null)
                throw new ArgumentNullException("job");
            Directory.CreateDirectory(jobsFolder);
            loader.Save(job, Path.Combine(jobsFolder, job.JobID + ".xml"));
            lock (jobs)
            {
                jobs.RemoveAll(j => string.Equals(j.JobID, job.JobID, StringComparison.OrdinalIgnoreCase));
                jobs.Add(job);
            }
        }

        public void UpdateJob(Job job)
        {
            SaveJob(job);
        }

        public void DeleteBackupJob(BackupJob job)
        {
            if (job == null)
                return;
            lock (jobs)
                jobs.RemoveAll(j => string.Equals(j.JobID, job.JobID, StringComparison.OrdinalIgnoreCase));
            string path = Path.Combine(jobsFolder, job.JobID + ".xml");
            if (File.Exists(path))
                File.Delete(path);
        }

        /// <summary>The job that runs now; null when none runs.</summary>
        public Job RunningJob { get; private set; }

        /// <summary>Adds a restore job for this session; restore jobs run once and are not stored.</summary>
        public void AddRestoreJob(RestoreJob job)
        {
            lock (jobs)
                jobs.Add(job);
        }

        public void ForceStart(Job job)
        {
            ForceStart(job, null);
        }

        /// <summary>
        /// Runs the job now on a background thread: raises its start event, does its work, raises
        /// its end event with the result, then calls the callback.
        /// </summary>
        public void ForceStart(Job job, Action callback)
        {
            if (job == null)
                throw new ArgumentNullException("job");
            var restoreJob = job as RestoreJob;
            RestoreRunner runner = restoreJob != null ? new RestoreRunner(restoreJob) : null;
            lock (runners)
                runners[job] = runner;
            var thread = new Thread(() =>
            {
                RunningJob = job;
                ErrorCode result = ErrorCode.E_SUCCESS;
                job.JobStatus.RaiseJobStart(job);
                try
                {
                    if (runner != null)
                        result = runner.Run();
                    job.LastRunTime = DateTime.Now;
                }
                catch (Exception ex)
                {
                    LogHelper.DefaultLogger.Error("Job " + job.JobName + " failed", ex);
                    result = ErrorCode.ExceptionHasHappeneed;
                }
                lock (runners)
                    runners.Remove(job);
                RunningJob = null;
                job.Error = new JobError { ErrorCode = result };
                if (runner != null)
                    job.Error.FailedFileList.AddRange(runner.FailedFiles);
                job.JobStatus.RaiseJobEnd(job, result);
                if (callback != null)
                    callback();
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public void ForceStop(Job job)
        {
            ForceStop(job, null);
        }

        /// <summary>Stops the job's run if it runs, then calls the callback.</summary>
        public void ForceStop(Job job, Action callback)
        {
            RestoreRunner runner;
            lock (runners)
                runners.TryGetValue(job, out runner);
            if (runner != null)
                runner.Stop();
            if (callback != null)
                callback();
        }

        /// <summary>Reads every stored job; a file that cannot be read is logged and skipped.</summary>
        private void Load()
        {
            if (!Directory.Exists(jobsFolder))
                return;
            foreach (string file in Directory.GetFiles(jobsFolder, "*.xml"))
            {
                try
                {
                    jobs.Add(loader.Load(file));
                }
                catch (Exception ex)
                {
                    LogHelper.DefaultLogger.Error("Cannot read job " + file, ex);
                }
            }
        }
    }
}
