using BIUCore.Models;

namespace BIUCore.Event
{
    /// <summary>
    /// What the question about a missing backup target is about: the source, the target folder
    /// not found, and the folder the user picks instead.
    /// </summary>
    public class MissingBackupTargetDialogActionUtility
    {
        public BackupSource BKSource { get; set; }

        public string TargetFolder { get; set; }

        public string UserSelectedNewFolder { get; set; }
    }
}
