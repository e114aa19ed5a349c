namespace BIUCore.Models
{
    /// <summary>
    /// A restore job.
    /// </summary>
    public class RestoreJob : Job
    {
        public RestoreJob()
        {
            Type = JobType.Restore;
        }
    }
}
