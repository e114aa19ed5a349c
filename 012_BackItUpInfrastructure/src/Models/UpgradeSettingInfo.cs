/*
 * A settings bag that describes the context of an upgrade prompt: what created the job, its
 * schedule, target, compression and encryption. The defaults set here are the Backup creator, the
 * RunImmediate schedule, Normal compression, no encryption and the event name "Upgrade".
 */
using BIUCore.Models;

namespace BackItUp.Infrastructure.Models
{
    public class UpgradeSettingInfo
    {
        public enum Conditions
        {
            /// <summary>
            /// QuotaLimit and ONLINESTORAGE share SpaceNotSufficient's value, so once stored the
            /// three cannot be told apart.
            /// </summary>
            OK,
            SpaceNotSufficient,
            QuotaLimit = SpaceNotSufficient,
            ONLINESTORAGE = SpaceNotSufficient,
        }
        public enum JobCreator
        {
            /// <summary>
            /// Only three distinct values exist. None equals Menu; Job, Default, NEW_JOB,
            /// FileBackup and NBIU equal Backup; Syncronizer and Schedule equal Sync.
            /// </summary>
            Menu,
            Backup ,
            Sync ,
            None = Menu,
            Job = Backup,
            Default = Backup,
            Syncronizer = Sync,
            Schedule = Sync,
            NEW_JOB = Backup,
            FileBackup = Backup,
            NBIU = Backup,
        }
        /// <summary>
        /// With no initializer, condition starts as OK, the member with value 0.
        /// </summary>
        Conditions condition;
        JobCreator creator = JobCreator.Backup;
        JobScheduleType scheduleType = JobScheduleType.RunImmediate;
        JobTarget target;
        CompressLevel compressionType = CompressLevel.Normal;
        bool isEncryption;
        string eventName = "Upgrade";
        public Conditions Condition
        {
            get { return condition; }
            set { condition = value; }
        }
        public JobCreator Creator
        {
            get { return creator; }
            set { creator = value; }
        }
        public JobScheduleType ScheduleType
        {
            get { return scheduleType; }
            set { scheduleType = value; }
        }
        public JobTarget Target
        {
            get { return target; }
            set { target = value; }
        }
        public CompressLevel CompressionType
        {
            get { return compressionType; }
            set { compressionType = value; }
        }
        public bool IsEncryption
        {
            get { return isEncryption; }
            set { isEncryption = value; }
        }
        public string EventName
        {
            get { return eventName; }
            set { eventName = value; }
        }
    }
}
