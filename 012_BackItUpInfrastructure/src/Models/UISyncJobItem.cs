/*
 * A job-list entry for a sync job, adding sync-specific progress text, editing and deletion to the
 * UIJobItem base. To delete, it asks the user through the SyncJob's dialog. It then removes the
 * job on a BackgroundWorker while IsInProgress is true.
 */
using BIUCore;
using BIUCore.Models;
using Utilities.Common;
using System;
using System.ComponentModel;
using System.Windows;
using BackItUp.Infrastructure.Extensions;

namespace BackItUp.Infrastructure.Models
{
    /// <summary>
    /// View model class for sync job.
    /// </summary>
    public class UISyncJobItem : UIJobItem
    {
        public UISyncJobItem(Job job)
            : base(job)
        {
            Icon = ResourceProvider.LoadImageSource("IMG_JOBLIST_SYNC");
        }
        protected override string GetProcessInfo()
        {
            // Returns empty text while no job utility is attached.
            if (InnerJobUtility == null)
            {
                return String.Empty;
            }
            return InnerJobUtility.GetSyncJobProgressDescription();
        }

        protected override void OnEdit()
        {
            ViewController.Instance.GotoSyncFolderSelectView(InnerJobUtility);
            base.OnEdit();
        }

        protected override void OnDelete()
        {
            // Tracking is sent before the cast and the dialog, so it goes out even when the delete
            // is cancelled or the job is not a SyncJob.
            SendEllemexGuideTrackingForDelete();
            SyncJob syncJob = InnerJobUtility as SyncJob;
            if (syncJob == null)
            {
                return;
            }
            bool deleteWholeJob = true;
            bool? result = syncJob.ShowDeleteJobTaskDialog(out deleteWholeJob);
            // Any dialog result other than true, including null, cancels the delete.
            if (result != true)
            {
                return;
            }
            IsInProgress = true;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                DataManager.UIJobManagerInstance.DeleteSyncJob(syncJob);
            };

            // The worker reports exceptions through the event arguments, so this clears
            // IsInProgress whether or not DeleteSyncJob threw.
            worker.RunWorkerCompleted += (s, e) =>
            {
                IsInProgress = false;
            };
            worker.RunWorkerAsync();
            // base.OnDelete runs right after the worker starts, not after the deletion finishes.
            base.OnDelete();
        }
    }
}
