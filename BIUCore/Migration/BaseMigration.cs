using RenviDor;

namespace BIUCore.Migration
{
    /// <summary>
    /// Opens a job or backup file of the old backup engine through the engine's job data
    /// (RenviDor), for reading its settings or checking its password.
    /// </summary>
    public class BaseMigration
    {
        /// <summary>A backup catalog (job) file of the old engine.</summary>
        public static MigratedJob ParseOldJob(READ_DATA_TYPES type, string path, bool createThread)
        {
            return Load(new JobDataClass(), type, path, createThread);
        }

        /// <summary>A backup index in the oldest struct format.</summary>
        public static MigratedJob ParseOldDataJob(READ_DATA_TYPES type, string path, bool createThread)
        {
            return Load(new OldJobDataClass(), type, path, createThread);
        }

        /// <summary>A drive backup file.</summary>
        public static MigratedJob ParseDriveBackupJob(READ_DATA_TYPES type, string path, bool createThread)
        {
            return Load(new JobDataClass(), type | READ_DATA_TYPES.RD_READ_CONFIG_DRIVE_BACKUP, path, createThread);
        }

        private static MigratedJob Load(IJobData jobData, READ_DATA_TYPES type, string path, bool createThread)
        {
            jobData.Load(type, path, createThread, false);
            return new MigratedJob(jobData);
        }
    }
}
