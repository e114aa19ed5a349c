using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BackItUp.NLogger;
using BIUCore.Core;
using BIUCore.Models;

namespace BIUCore.DataManager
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
