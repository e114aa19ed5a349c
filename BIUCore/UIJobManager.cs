// Stands in for the native backup engine's job service: it keeps the user's jobs (one settings file
// each in the jobs folder), runs one job at a time on a thread of its own through the stand-in
// runners (BackupRunner, SyncRunner, RestoreRunner) and starts scheduled jobs once their time has
// come (StartDueJobs, which DataManager calls every minute).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BackItUp.NLogger;
using BIUCore.Core;
using BIUCore.Error;
using BIUCore.Event;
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
        private readonly Dictionary<Job, IJobRunner> runners = new Dictionary<Job, IJobRunner>();
        private readonly List<Job> queuedJobs = new List<Job>();
        private readonly object runLock = new object();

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

        /// <summary>The phone backup jobs.</summary>
        public List<Job> MobileBackupJobList
        {
            get { lock (jobs) return jobs.Where(j => j.Type == JobType.Mobile).ToList(); }
        }

        /// <summary>
        /// The default backup job: the one the user set (its id stored in the jobs folder's
        /// DefaultJob file), else the one the program keeps by itself (the automatic one); null
        /// when there is none.
        /// </summary>
        public BackupJob DefaultBackupJob
        {
            get
            {
                string id = null;
                string path = Path.Combine(jobsFolder, DefaultJobFileName);
                if (File.Exists(path))
                    id = File.ReadAllText(path).Trim();
                lock (jobs)
                {
                    return jobs.OfType<BackupJob>().FirstOrDefault(j => string.Equals(j.JobID, id, StringComparison.OrdinalIgnoreCase))
                        ?? jobs.OfType<BackupJob>().FirstOrDefault(j => j.Type == JobType.LiveAutomation);
                }
            }
        }

        private const string DefaultJobFileName = "DefaultJob";

        /// <summary>Makes the job the default backup job; null leaves none set by the user.</summary>
        public void SetDefaultBackupJob(BackupJob job)
        {
            string path = Path.Combine(jobsFolder, DefaultJobFileName);
            if (job == null)
            {
                if (File.Exists(path))
                    File.Delete(path);
                return;
            }
            Directory.CreateDirectory(jobsFolder);
            File.WriteAllText(path, job.JobID);
        }

        /// <summary>Deletes the backup jobs to the WebDAV service's account of this user at this server.</summary>
        public void DeleteAllWebDavOnlineJobs(OnlineTarget target, string host, string userName)
        {
            foreach (BackupJob job in BackupJobList.Where(j => j.ExtendJobTarget != null && j.ExtendJobTarget.OnlineTarget == target &&
                j.ExtendJobTarget.OnlineServiceInfo != null &&
                string.Equals(j.ExtendJobTarget.OnlineServiceInfo.Host, host, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(j.ExtendJobTarget.OnlineServiceInfo.UserName, userName, StringComparison.OrdinalIgnoreCase)))
            {
                ForceStop(job);
                DeleteJob(job, true);
            }
        }

        /// <summary>
        /// Deletes the backup jobs to the service's account of this e-mail. A job that runs now is
        /// stopped and deleted when stopRunning is set, else it is kept.
        /// </summary>
        public void DeleteAllOnlineJobs(OnlineTarget target, string email, bool stopRunning = true)
        {
            foreach (BackupJob job in BackupJobList.Where(j => j.ExtendJobTarget != null && j.ExtendJobTarget.OnlineTarget == target &&
                j.Option != null && string.Equals(j.Option.OnlineUserEmail, email, StringComparison.OrdinalIgnoreCase)))
            {
                if (stopRunning)
                    ForceStop(job);
                DeleteJob(job, stopRunning);
            }
        }

        /// <summary>Raised when a job is added to the list or removed from it.</summary>
        public event JobListModifiedEventHandler JobListModified;

        /// <summary>Notifications and questions of a running job (the disc engine's, which is absent here).</summary>
        public event ShowDialogEventHandler ShowDialog;

        /// <summary>Stores the job's settings, adding it to the list when it is new.</summary>
        public void SaveJob(Job job)
        {
            if (job == null)
                throw new ArgumentNullException("job");
            Directory.CreateDirectory(jobsFolder);
            loader.Save(job, Path.Combine(jobsFolder, job.JobID + ".xml"));
            bool isNew;
            lock (jobs)
            {
                isNew = jobs.RemoveAll(j => string.Equals(j.JobID, job.JobID, StringComparison.OrdinalIgnoreCase)) == 0;
                jobs.Add(job);
            }
            if (isNew)
                OnJobListModified(JobListModifiedEventArgs.ModifyType.Add, job);
        }

        /// <summary>The backup jobs, oldest first.</summary>
        public List<BackupJob> SortedBackupJobList
        {
            get { return BackupJobList.OrderBy(j => j.CreatedTime).ToList(); }
        }

        /// <summary>The sync jobs, oldest first.</summary>
        public List<SyncJob> SortedSyncJobList
        {
            get { return SyncJobList.OrderBy(j => j.CreatedTime).ToList(); }
        }

        /// <summary>Stores the job's settings; false when they cannot be written.</summary>
        public bool UpdateJob(Job job)
        {
            try
            {
                SaveJob(job);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.DefaultLogger.Error("Cannot save job " + job.JobName, ex);
                return false;
            }
        }

        public ErrorCode AddBackupJob(BackupJob job)
        {
            return UpdateJob(job) ? ErrorCode.OK : ErrorCode.E_FAIL;
        }

        public ErrorCode AddSyncJob(SyncJob job)
        {
            return UpdateJob(job) ? ErrorCode.OK : ErrorCode.E_FAIL;
        }

        /// <summary>Lets the job's schedule start it again.</summary>
        public void ActiveJob(Job job)
        {
            job.IsActived = true;
            UpdateJob(job);
        }

        /// <summary>Keeps the job's schedule from starting it.</summary>
        public void DeactiveJob(Job job)
        {
            job.IsActived = false;
            UpdateJob(job);
        }

        /// <summary>A name no other job has: the job's kind (Backup, Sync, ...) and the first free number.</summary>
        public string GetUniqueJobName(Job job)
        {
            List<string> names;
            lock (jobs)
                names = jobs.Where(j => j != job).Select(j => j.JobName).ToList();
            for (int i = 1; ; i++)
            {
                string name = job.GetType().Name.Replace("Job", string.Empty) + " " + i;
                if (!names.Contains(name, StringComparer.OrdinalIgnoreCase))
                    return name;
            }
        }

        public ErrorCode DeleteBackupJob(BackupJob job)
        {
            return DeleteJob(job);
        }

        public ErrorCode DeleteSyncJob(SyncJob job)
        {
            return DeleteJob(job);
        }

        private ErrorCode DeleteJob(Job job)
        {
            return DeleteJob(job, false);
        }

        /// <summary>Removes the job and its settings file; a job that runs is not deleted unless asked.</summary>
        private ErrorCode DeleteJob(Job job, bool evenRunning)
        {
            if (job == null)
                return ErrorCode.E_FAIL;
            if (!evenRunning && RunningJob != null && string.Equals(RunningJob.JobID, job.JobID, StringComparison.OrdinalIgnoreCase))
                return ErrorCode.E_FAIL;
            lock (jobs)
                jobs.RemoveAll(j => string.Equals(j.JobID, job.JobID, StringComparison.OrdinalIgnoreCase));
            lock (queuedJobs)
                queuedJobs.RemoveAll(j => string.Equals(j.JobID, job.JobID, StringComparison.OrdinalIgnoreCase));
            try
            {
                string path = Path.Combine(jobsFolder, job.JobID + ".xml");
                if (File.Exists(path))
                    File.Delete(path);
            }
            catch (IOException ex)
            {
                LogHelper.DefaultLogger.Error("Cannot delete job " + job.JobName, ex);
                return ErrorCode.E_FAIL;
            }
            OnJobListModified(JobListModifiedEventArgs.ModifyType.Remove, job);
            return ErrorCode.OK;
        }

        /// <summary>
        /// Sets the job aside while another job runs: it starts once the running job has ended.
        /// </summary>
        public void SetTempAbortJob(Job job)
        {
            if (job == null)
                return;
            lock (queuedJobs)
            {
                if (!queuedJobs.Contains(job))
                    queuedJobs.Add(job);
            }
            if (RunningJob == null)
                StartNextQueuedJob();
        }

        /// <summary>
        /// Starts each active backup or sync job whose scheduled run after its last run (or its
        /// creation) has come by the given time: once, however many runs it missed, and one job
        /// after the other. The run is noted as the job's last run, so its next run is the first
        /// after it.
        /// </summary>
        public void StartDueJobs(DateTime now)
        {
            List<Job> scheduled;
            lock (jobs)
                scheduled = jobs.Where(j => (j is BackupJob || j is SyncJob) && j.IsActived && j.JobScheduleOption != null).ToList();
            foreach (Job job in scheduled)
            {
                DateTime next = job.JobScheduleOption.GetNextRunTime(job.LastRunTime > job.CreatedTime ? job.LastRunTime : job.CreatedTime);
                if (next == DateTime.MinValue || next > now || job == RunningJob)
                    continue;
                job.LastRunTime = now;
                UpdateJob(job);
                SetTempAbortJob(job);
            }
        }

        private void StartNextQueuedJob()
        {
            Job next = null;
            lock (queuedJobs)
            {
                if (queuedJobs.Count > 0)
                {
                    next = queuedJobs[0];
                    queuedJobs.RemoveAt(0);
                }
            }
            if (next != null)
                ForceStart(next);
        }

        private void OnJobListModified(JobListModifiedEventArgs.ModifyType type, Job job)
        {
            var handler = JobListModified;
            if (handler != null)
                handler(this, new JobListModifiedEventArgs(type, job));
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
        /// its end event with the result, then calls the callback. Another job that runs is stopped
        /// first, and this one starts once it has ended. A job already running or waiting to run is
        /// not started again.
        /// </summary>
        public void ForceStart(Job job, Action callback)
        {
            if (job == null)
                throw new ArgumentNullException("job");
            var restoreJob = job as RestoreJob;
            var backupJob = job as BackupJob;
            var syncJob = job as SyncJob;
            IJobRunner runner = restoreJob != null ? new RestoreRunner(restoreJob)
                : BackupRunner.CanRun(backupJob) ? new BackupRunner(backupJob)
                : SyncRunner.CanRun(syncJob) ? new SyncRunner(syncJob) : (IJobRunner)null;
            Job running = RunningJob;
            lock (runners)
            {
                if (runners.ContainsKey(job))
                    return;
                runners[job] = runner;
            }
            if (running != null && running != job)
                ForceStop(running);
            var thread = new Thread(() =>
            {
                lock (runLock)
                {
                    RunningJob = job;
                    job.JobStatus.RunningState = JobState.Running;
                    job.JobStatus.UIState = UIJobState.Executing;
                    ErrorCode result = ErrorCode.E_SUCCESS;
                    job.JobStatus.RaiseJobStart(job);
                    try
                    {
                        // No engine here runs disc jobs, online jobs to other services than the maker's cloud, archives or passwords: they end as failed, not as done.
                        result = runner != null ? runner.Run() : ErrorCode.E_FAIL;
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
                    job.JobStatus.RunningState = JobState.NotRunning;
                    job.JobStatus.UIState = result == ErrorCode.E_SUCCESS ? UIJobState.Success : result == ErrorCode.ERR_USER_ABORT ? UIJobState.Ignored : UIJobState.Failed;
                    job.Error = new JobError { ErrorCode = result };
                    if (runner != null)
                        job.Error.FailedFileList.AddRange(runner.FailedFiles);
                    job.JobStatus.RaiseJobEnd(job, result);
                    if (callback != null)
                        callback();
                    StartNextQueuedJob();
                }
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
            IJobRunner runner;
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
