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
    public class Job
    {
        public Job()
        {
            JobID = Guid.NewGuid().ToString();
            CreatedTime = DateTime.Now;
            JobScheduleOption = new JobScheduleOption();
            IsActived = true;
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
