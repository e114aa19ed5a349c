using BIUCore.Models;

namespace BIUCore.Event
{
    /// <summary>
    /// What a question of a disc backup is about: the job, its texts, and the folder the user
    /// picks instead of a missing target.
    /// </summary>
    public class ODDBackupActionUtility
    {
        public Job ODDJob { get; set; }

        public ActionMessages Messages { get; set; }

        public BackupSource BKSource { get; set; }

        public string TargetFolder { get; set; }

        public string UserSelectedNewFolder { get; set; }
    }
}
