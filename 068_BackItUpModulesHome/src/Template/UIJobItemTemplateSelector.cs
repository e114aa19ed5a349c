/*
 * Chooses CloudItemTemplate only for a UIJobItem whose inner job is a Backup-type BackupJob
 * targeting the network. Null items, other job types and every other job get NormalItemTemplate.
 */
using BackItUp.Infrastructure.Models;
using BIUCore.Models;

using System.Windows;
using System.Windows.Controls;

namespace BackItUp.Modules.Home.Template
{
    public class UIJobItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CloudItemTemplate { get; set; }
        public DataTemplate NormalItemTemplate { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate tpl = NormalItemTemplate;
            UIJobItem uiJob = item as UIJobItem;
            if (uiJob != null && uiJob.InnerJobUtility != null && uiJob.InnerJobUtility.Type == JobType.Backup)
            {
                // A Backup type does not guarantee a BackupJob instance, so the cast result is
                // checked for null as well.
                BackupJob job = uiJob.InnerJobUtility as BackupJob;
                if (job != null && job.JobTarget == JobTarget.BackupToNetwork)
                {
                    tpl = CloudItemTemplate;
                }
            }
            return tpl;
        }
    }
}
