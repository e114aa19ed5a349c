namespace BIUCore.Models
{
    /// <summary>
    /// A sync job between a left and a right folder.
    /// </summary>
    public class SyncJob : Job
    {
        public SyncJob()
        {
            Type = JobType.Sync;
            SyncOption = new SyncOption();
        }

        public SyncOption SyncOption { get; set; }

        public string LeftPath { get; set; }

        public string RightPath { get; set; }
    }
}
