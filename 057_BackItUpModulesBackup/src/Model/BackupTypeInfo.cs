/*
 * Holds display data for one backup type: its JobTask type, three state images, a name and a
 * license-limit flag, without any change notification.
 */
using JobTaskType = BackItUp.Modules.Backup.Model.JobTask.JobTaskType;
using System;
using System.Windows.Media;

namespace BackItUp.Modules.Backup.Model
{
    public class BackupTypeInfo
    {
        public BackupTypeInfo(JobTask.JobTaskType type)
        {
            this.Type = type;
        }

        public JobTask.JobTaskType Type { get; set; }
        public ImageSource Image { get; set; }
        public ImageSource ImageOver { get; set; }
        public ImageSource ImageHover { get; set; }
        public string Name { get; set; }
        public bool LicenseLimited { get; set; }
    }
}
