using RenviDor;

namespace BIUCore.Migration
{
    /// <summary>
    /// Opens a job or backup file of the old backup engine through the engine's job data
    /// (RenviDor), for reading its settings or checking its password.
    /// </summary>
    public class BaseMigration
    {
        private BaseMigration(object jobData)
        {
            JobData = jobData;
        }

        /// <summary>The engine's job data of the opened file; its properties are read by id.</summary>
        public dynamic JobData { get; private set; }

        /// <summary>A backup catalog (job) file of the old engine.</summary>
        public static BaseMigration ParseOldJob(READ_DATA_TYPES type, string path, bool createThread)
        {
            return Load(new JobDataClass(), type, path, createThread);
        }

        /// <summary>A backup index in the oldest struct format.</summary>
        public static BaseMigration ParseOldDataJob(READ_DATA_TYPES type, string path, bool createThread)
        {
            return Load(new OldJobDataClass(), type, path, createThread);
        }

        /// <summary>A drive backup file.</summary>
        public static BaseMigration ParseDriveBackupJob(READ_DATA_TYPES type, string path, bool createThread)
        {
            return Load(new JobDataClass(), type | READ_DATA_TYPES.RD_READ_CONFIG_DRIVE_BACKUP, path, createThread);
        }

        private static BaseMigration Load(IJobData jobData, READ_DATA_TYPES type, string path, bool createThread)
        {
            jobData.Load(type, path, createThread, false);
            return new BaseMigration(jobData);
        }
    }
}
