using System;
using System.Xml.Serialization;

namespace BIUCore.Models
{
    /// <summary>
    /// A job's settings: its id and name, kind, target, schedule and run times.
    /// </summary>
    [XmlInclude(typeof(BackupJob))]
    [XmlInclude(typeof(SyncJob))]
    [XmlInclude(typeof(RestoreJob))]
    [XmlInclude(typeof(DriveBackupJob))]
    public class Job
    {
        public Job()
        {
            JobID = Guid.NewGuid().ToString();
            CreatedTime = DateTime.Now;
            JobScheduleOption = new JobScheduleOption();
            IsActived = true;
            JobStatus = new JobStatus();
        }

        /// <summary>
        /// A new job of the class that the type stands for: a backup, sync or restore job, else a
        /// plain job of that type.
        /// </summary>
        public static Job CreateNewJob(JobType type)
        {
            Job job;
            switch (type)
            {
                case JobType.Backup:
                case JobType.ODDBackupJob:
                    job = new BackupJob();
                    break;
                case JobType.Sync:
                    job = new SyncJob();
                    break;
                case JobType.Restore:
                case JobType.RestoreAutomation:
                    job = new RestoreJob();
                    break;
                default:
                    job = new Job();
                    break;
            }
            job.Type = type;
            return job;
        }

        public string JobID { get; set; }

        public string JobName { get; set; }

        public JobType Type { get; set; }

        public JobTarget JobTarget { get; set; }

        public string TargetPath { get; set; }

        public JobScheduleOption JobScheduleOption { get; set; }

        public DateTime CreatedTime { get; set; }

        public DateTime LastRunTime { get; set; }

        public bool IsActived { get; set; }

        /// <summary>The version of the old engine that wrote the job's backup; 0 for the current format.</summary>
        public int OldVersionNumber { get; set; }

        public string OldDescription { get; set; }

        /// <summary>The result of the job's last run: its error code and the files that failed.</summary>
        [XmlIgnore]
        public BIUCore.Error.JobError Error { get; set; }

        /// <summary>The progress and events of the job's current run.</summary>
        [XmlIgnore]
        public JobStatus JobStatus { get; set; }

        /// <summary>The file the job's settings are stored in.</summary>
        [XmlIgnore]
        public string JobFilePath { get; set; }

        /// <summary>The next scheduled run after now; DateTime.MinValue when the job is not scheduled or not active.</summary>
        [XmlIgnore]
        public DateTime NextRunTime
        {
            get
            {
                if (!IsActived || JobScheduleOption == null)
                    return DateTime.MinValue;
                return JobScheduleOption.GetNextRunTime(DateTime.Now);
            }
        }
    }
}
