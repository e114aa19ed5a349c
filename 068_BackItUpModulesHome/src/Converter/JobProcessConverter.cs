/*
 * Produces the secondary progress line shown under a job and decides whether that line is visible.
 * WPF passes a multi-binding whose first value is a UIJobItem, and the converter parameter chooses
 * the output. "Description" builds localized text from the job's UI state using indexed-file
 * counts, the ODD backup step or the remaining item count. "DescriptionVisibility" yields Visible
 * only while JobUtility reports the state as running, and any other parameter returns an empty
 * string. Both paths catch exceptions, so a bad binding shows blank or collapsed text rather than
 * failing.
 */
using BackItUp.Infrastructure.CommonUtility;
using BackItUp.Infrastructure.Models;
using BackItUp.NLogger;
using BIUCore.Models;
using BIUCore.Native;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Utilities.Extensions;

namespace BackItUp.Modules.Home.Converter
{
    public class JobProcessConverter : IMultiValueConverter
    {
        /// <summary>
        /// The parameter must not be null, because ToString is called on it outside any try block.
        /// The return type depends on the parameter (a string or a Visibility), so the XAML target
        /// has to match the parameter it uses.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            switch (
                parameter.ToString())
            {
                case "Description":
                    return GetProgressDescription(values);
                case "DescriptionVisibility":
                    return GetDescriptionVisibility(values);
            }
            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Expects four bound values: the job item at index 0 and boxed ints for the total and
        /// completed item counts at indexes 2 and 3. Index 1 is only checked for being set. If any
        /// of the four is unset the text is empty. A null or non-int count makes the cast throw,
        /// which is logged and also leaves the text empty.
        /// </summary>
        private string GetProgressDescription(object[] values)
        {
            string result = string.Empty;

            if (values[0] == DependencyProperty.UnsetValue ||
                values[1] == DependencyProperty.UnsetValue ||
                values[2] == DependencyProperty.UnsetValue ||
                values[3] == DependencyProperty.UnsetValue)
            {
                return result;
            }

            try
            {
                UIJobItem jobItem = values[0] as UIJobItem;

                int totalItemsCount = (int)values[2];
                int completedItemsCount = (int)values[3];

                UIJobState state = jobItem.InnerJobUtility.JobStatus.UIState;

                switch (state)
                {
                    case UIJobState.Cancelling:
                        result = string.Empty;
                        break;
                    case UIJobState.Indexing:
                        result = string.Empty;
                        // Indexing and Quoting both show the running count of indexed files. The
                        // count is formatted ahead of a unit string that GetSingularOrPluralString
                        // picks from the one-file and N-files keys for that count.
                        long itemsIndex = jobItem.InnerJobUtility.JobStatus.IndexedFiles;
                        string itemsUnit = Utilities.Common.Utility.GetSingularOrPluralString(itemsIndex, "IDS_1_FILE", "IDS_N_FILES");
                        result = string.Format("{0} {1}", itemsIndex, itemsUnit);
                        break;
                    case UIJobState.Quoting:
                        result = string.Empty;
                        long itemsCount = jobItem.InnerJobUtility.JobStatus.IndexedFiles;
                        string itemsCountUnit = Utilities.Common.Utility.GetSingularOrPluralString(itemsCount, "IDS_1_FILE", "IDS_N_FILES");
                        result = string.Format("{0} {1}", itemsCount, itemsCountUnit);
                        break;
                    case UIJobState.Scanning:
                        result = string.Empty;
                        break;
                    case UIJobState.Executing:
                        // backupJob stays null when the inner job is not a BackupJob. Such jobs
                        // then take the remaining-items branch below.
                        BackupJob backupJob = null;
                        if (jobItem.InnerJobUtility is BackupJob)
                        {
                            backupJob = jobItem.InnerJobUtility as BackupJob;
                        }

                        // Backup jobs with JobTarget.ODD report their current step instead of a
                        // file count. Any step other than Copying, Compressing or Burning leaves
                        // the text empty.
                        if (!backupJob.IsNull() && backupJob.JobTarget == JobTarget.ODD)
                        {
                            switch (backupJob.JobStatus.ODDBackupStep)
                            {
                                case ODDBackupStep.Copying:
                                    result = Utilities.Common.ResourceProvider.LoadString("IDS_COPYING");
                                    break;
                                case ODDBackupStep.Compressing:
                                    // The compressing step shows IDS_EXECUTED_IN_PROGRESS_TEXT
                                    // instead of IDS_COMPRESSING only when Option exists, its
                                    // UICompressLevel is InProgressCL and a password is needed.
                                    if (!backupJob.Option.IsNull() && backupJob.Option.UICompressLevel == CompressLevel.InProgressCL && backupJob.Option.IsNeedPassword)
                                    {
                                        result = Utilities.Common.ResourceProvider.LoadString("IDS_EXECUTED_IN_PROGRESS_TEXT");
                                    }
                                    else
                                    {
                                        result = Utilities.Common.ResourceProvider.LoadString("IDS_COMPRESSING");
                                    }
                                    break;
                                case ODDBackupStep.Burning:
                                    result = Utilities.Common.ResourceProvider.LoadString("IDS_BURNING");
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            // Text appears only while work remains. With a total of 120 and 45
                            // completed, remainingFileNumber is 75 and becomes the {0} argument of
                            // the N-files-remaining format. A total of 0, or completed greater
                            // than or equal to total, leaves the text empty.
                            if (totalItemsCount > 0 && completedItemsCount < totalItemsCount)
                            {
                                int remainingFileNumber = totalItemsCount - completedItemsCount;
                                result = string.Format(
                                    Utilities.Common.Utility.GetSingularOrPluralString((long)remainingFileNumber, "IDS_1_FILE_REMAINING",
                                        "IDS_N_FILES_REMAINING"), remainingFileNumber);
                            }
                        }
                        break;
                    // Idle, failed and finished states have no description, so the empty default
                    // is returned.
                    case UIJobState.Ignored:
                        break;
                    case UIJobState.NotRun:
                        break;
                    case UIJobState.NotActivated:
                        break;
                    case UIJobState.Failed:
                        break;
                    case UIJobState.Finished:
                        break;
                    case UIJobState.Getting_dest_cluster:
                        break;
                    case UIJobState.EntireBackupFinished:
                        break;
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("Application Exception:", ex);
            }

            return result;
        }

        /// <summary>
        /// Defaults to Collapsed. It stays Collapsed when either of the first two values is unset,
        /// when the state is not a running one, or when the first value is not a UIJobItem; in that
        /// last case the null access throws and the empty catch swallows it.
        /// </summary>
        private Visibility GetDescriptionVisibility(object[] values)
        {
            Visibility result = Visibility.Collapsed;

            try
            {
                if (
                    values[0] != DependencyProperty.UnsetValue &&
                    values[1] != DependencyProperty.UnsetValue &&
                    JobUtility.GetIsJobRunning((values[0] as UIJobItem).InnerJobUtility.JobStatus.UIState)
                    )
                {
                    result = Visibility.Visible;
                }
            }
            catch
            {
            }

            return result;
        }
    }
}
