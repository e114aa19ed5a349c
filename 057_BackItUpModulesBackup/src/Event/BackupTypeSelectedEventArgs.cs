using System;
using BackItUp.Modules.Backup.Model;

namespace BackItUp.Modules.Backup.Event
{
    /// <summary>
    /// The job kind the user picked on the type picker.
    /// </summary>
    public class BackupTypeSelectedEventArgs : EventArgs
    {
        public BackupTypeInfo BackupTypeInfo { get; set; }
    }
}
