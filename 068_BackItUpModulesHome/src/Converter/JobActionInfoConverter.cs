/*
 * Turns a bound job item into a short localized caption saying what the job is doing or what
 * starting it would do. WPF calls Convert with at least two bound values, and the first must be a
 * UIJobItem. The job's type picks the backup or the sync helper. Each helper maps the job's
 * current UI state to a resource key and loads that key's string through ResourceProvider. Any
 * exception during the lookup is logged at debug level and gives an empty caption. Conversion runs
 * in one direction only.
 */
using BackItUp.Infrastructure.Models;
using BackItUp.NLogger;
using BIUCore.Models;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BackItUp.Modules.Home.Converter
{
    public class JobActionInfoConverter : IMultiValueConverter
    {
        /// <summary>
        /// Returns an empty string when either of the first two bound values is unset or null.
        /// Mirror and Transfer jobs also fall through with the empty string. Otherwise the caption
        /// comes from the helper that matches the job type.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string result = string.Empty;

            // A binding whose source is not yet resolved delivers DependencyProperty.UnsetValue,
            // so the converter returns blank text instead of trying the cast.
            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return result;
            }

            if (values[0] == null || values[1] == null)
            {
                return result;
            }

            try
            {
                // The as-cast yields null when the first value is not a UIJobItem. The member
                // access on the next line then throws, and the catch turns that into an empty
                // caption.
                UIJobItem jobItem = values[0] as UIJobItem;

                switch (jobItem.InnerJobUtility.Type)
                {
                    case JobType.Backup:
                        result = GetBackupJobActionInfo(jobItem);
                        break;
                    case JobType.Sync:
                        result = GetSyncJobActionInfo(jobItem);
                        break;
                    case JobType.Mirror:
                        // not implemented.
                        break;
                    case JobType.Transfer:
                        // not implemented.
                        break;
                }
            }
            catch (Exception ex)
            {
                result = string.Empty;
                LogHelper.UILogger.Debug("JobActionInfoConverter Exception", ex);
            }

            return result;
        }

        /// <summary>
        /// Only source-to-target conversion is supported, so a two-way binding on this converter
        /// throws here.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Starts from IDS_TAP_TO_BACKUP_NOW, so any UIJobState that the switch does not list keeps
        /// that key. The idle-like states Failed, Ignored, Getting_dest_cluster and
        /// EntireBackupFinished also set it explicitly. For example, an Executing job yields
        /// IDS_HOME_BACKING_UP and a NotRun job yields IDS_PENDING.
        /// </summary>
        private string GetBackupJobActionInfo(UIJobItem jobItem)
        {
            string result = Utilities.Common.ResourceProvider.LoadString("IDS_TAP_TO_BACKUP_NOW");

            switch (jobItem.InnerJobUtility.JobStatus.UIState)
            {
                case UIJobState.Cancelling:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_CANCELLING_JOB");
                    break;
                // Indexing and Quoting load the same key, so the two preparatory phases look
                // identical on screen.
                case UIJobState.Indexing:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_TAP_TO_BACKUP_INDEXING");
                    break;
                case UIJobState.Quoting:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_TAP_TO_BACKUP_INDEXING");
                    break;
                case UIJobState.Scanning:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_TAP_TO_PREPARING");
                    break;
                case UIJobState.Executing:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_HOME_BACKING_UP");
                    break;
                case UIJobState.EntireBackupFinished:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_TAP_TO_BACKUP_NOW");
                    break;
                case UIJobState.Failed:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_TAP_TO_BACKUP_NOW");
                    break;
                // Only Finished reports IDS_UPDATE_UPTODATE. EntireBackupFinished returns to the
                // start-backup key instead.
                case UIJobState.Finished:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_UPDATE_UPTODATE");
                    break;
                case UIJobState.Getting_dest_cluster:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_TAP_TO_BACKUP_NOW");
                    break;
                case UIJobState.Ignored:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_TAP_TO_BACKUP_NOW");
                    break;
                case UIJobState.NotActivated:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_JOBSTATUS_DEACTIVED");
                    break;
                case UIJobState.NotRun:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_PENDING");
                    break;
            }

            return result;
        }

        /// <summary>
        /// Follows the same state table as GetBackupJobActionInfo, but the default, idle and
        /// Executing states use sync keys. Cancelling, Indexing, Quoting, Scanning, Finished,
        /// NotActivated and NotRun reuse the backup keys, including IDS_TAP_TO_BACKUP_INDEXING.
        /// </summary>
        private string GetSyncJobActionInfo(UIJobItem jobItem)
        {
            string result = Utilities.Common.ResourceProvider.LoadString("IDS_TAP_TO_SYNC_NOW");

            switch (jobItem.InnerJobUtility.JobStatus.UIState)
            {
                case UIJobState.Cancelling:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_CANCELLING_JOB");
                    break;
                case UIJobState.Indexing:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_TAP_TO_BACKUP_INDEXING");
                    break;
                case UIJobState.Quoting:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_TAP_TO_BACKUP_INDEXING");
                    break;
                case UIJobState.Scanning:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_TAP_TO_PREPARING");
                    break;
                case UIJobState.Executing:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_HOME_SYNCING");
                    break;
                case UIJobState.EntireBackupFinished:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_TAP_TO_SYNC_NOW");
                    break;
                case UIJobState.Failed:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_TAP_TO_SYNC_NOW");
                    break;
                case UIJobState.Finished:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_UPDATE_UPTODATE");
                    break;
                case UIJobState.Getting_dest_cluster:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_TAP_TO_SYNC_NOW");
                    break;
                case UIJobState.Ignored:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_TAP_TO_SYNC_NOW");
                    break;
                case UIJobState.NotActivated:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_JOBSTATUS_DEACTIVED");
                    break;
                case UIJobState.NotRun:
                    result = Utilities.Common.ResourceProvider.LoadString("IDS_PENDING");
                    break;
            }

            return result;

        }
    }
}
