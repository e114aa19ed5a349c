namespace BIUCore.Models
{
    /// <summary>
    /// A backup job.
    /// </summary>
    public class BackupJob : Job
    {
        public BackupJob()
        {
            Type = JobType.Backup;
        }
    }
}
