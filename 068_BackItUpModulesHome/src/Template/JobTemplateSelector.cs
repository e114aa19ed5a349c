/*
 * Picks a data template for a Job. Network backups get OnlineTemplate, and other backups get
 * CopyTemplate or SnapshotTemplate depending on ExtendJobTarget.IsCopyBackup. Sync jobs get
 * SyncTemplate.
 */
using System.Windows;
using System.Windows.Controls;

using BIUCore.Models;

using Utilities.Extensions;

namespace BackItUp.Modules.Home.Template
{
    /// <summary>
    /// Selector of job template
    /// </summary>
    public class JobTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CopyTemplate { get; set; }
        public DataTemplate SnapshotTemplate { get; set; }
        public DataTemplate SyncTemplate { get; set; }
        public DataTemplate OnlineTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // CopyTemplate is the result for null or non-Job items, job types other than Backup
            // and Sync, and Backup-typed jobs that are not BackupJob instances.
            var tpl = CopyTemplate;

            var job = item as Job;
            if (!job.IsNull())
            {
                var type = job.Type;

                switch (type)
                {
                    case JobType.Backup:
                        var backupJob = job as BackupJob;
                        if (backupJob.IsNull())
                            break;
                        if (backupJob.JobTarget == JobTarget.BackupToNetwork)
                        {
                            tpl = OnlineTemplate;
                        }
                        else
                        {
                            tpl = backupJob.ExtendJobTarget.IsCopyBackup ? CopyTemplate : SnapshotTemplate;
                        }
                        break;
                    case JobType.Sync:
                        tpl = SyncTemplate;
                        break;
                }
            }

            return tpl;
        }
    }
}
