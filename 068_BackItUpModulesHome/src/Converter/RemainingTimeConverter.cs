/*
 * Produces the remaining-time text for a job row. values[0] is the UIJobItem and values[1] the
 * remaining seconds; values[2] is only checked for unset or null. Backup jobs to a disc show their
 * current step instead of a time. For other jobs, the estimate is refreshed only when JobExtension
 * reports it is due, given the refresh frequency and the last update time. In between, the text
 * cached on the job's JobStatus is reused, so this converter both reads and writes that shared
 * status.
 */
using System;
using System.Globalization;
using Utilities.Common;
using System.Windows;
using System.Windows.Data;
using BackItUp.Infrastructure.Extensions;
using BackItUp.NLogger;
using BackItUp.Infrastructure.Models;
using BIUCore.Models;
using BIUCore.Native;

namespace BackItUp.Modules.Home.Converter
{
    public class RemainingTimeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string remainningTime = string.Empty;
            if (values[0] == DependencyProperty.UnsetValue
                || values[1] == DependencyProperty.UnsetValue
                || values[2] == DependencyProperty.UnsetValue)
            {
                return remainningTime;
            }

            if (values[0] == null || values[1] == null || values[2] == null)
            {
                return remainningTime;
            }

            try
            {
                UIJobItem item = values[0] as UIJobItem;
                // For disc-target backup jobs the helper fills the text and the remaining seconds
                // are ignored.
                if (!IsSpecialCaseExecuted(ref remainningTime, item))
                {
                    // An unboxing cast, so values[1] must be a boxed double. Any other numeric
                    // type throws, and the catch returns the empty string.
                    double dSecond = (double)values[1];

                    // Zero or negative seconds give an empty string without touching the cached
                    // status.
                    if (dSecond <= 0)
                    {
                        return string.Empty;
                    }

                    remainningTime = ResourceProvider.LoadString("IDS_REMAIN_TIME");

                    // Example: 125 seconds becomes a TimeSpan of 2 minutes 5 seconds.
                    // GetEstimatedTime formats it and also reports how often the text should
                    // refresh.
                    TimeSpan ts = TimeSpan.FromSeconds(dSecond);
                    JobExtension.RefreshFrequencyType refeshType = default(JobExtension.RefreshFrequencyType);
                    string timeString = JobExtension.GetEstimatedTime(ts, ref refeshType);

                    // When no refresh is due, the last displayed string is reused and the newly
                    // formatted time is discarded.
                    if (!JobExtension.IsNeedRefreshEstimatedTimeOnUI(refeshType, item.InnerJobUtility.JobStatus.LastEstimatedUpdateTime))
                    {
                        remainningTime = item.InnerJobUtility.JobStatus.LastEstimatedTimeOnUI;
                    }
                    else
                    {
                        // The update time is stamped only when new text is shown; this timestamp
                        // is what the next due check compares against.
                        item.InnerJobUtility.JobStatus.LastEstimatedUpdateTime = DateTime.Now;
                        remainningTime = remainningTime + " " + timeString;
                        LogHelper.UILogger.DebugFormat("UI for remaining time updated, string {0}", remainningTime);
                    }

                        // Stores the shown string, either new or reused, as the cache for the next
                        // call.
                        item.InnerJobUtility.JobStatus.LastEstimatedTimeOnUI = remainningTime;
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("RemainingTimeConverter Exception", ex);
            }

            return remainningTime;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns true for every backup job with a disc target, even when the step matches none of
        /// the cases. In that case the text stays empty.
        /// </summary>
        private bool IsSpecialCaseExecuted(ref string remainningTime, UIJobItem jobItem)
        {
            bool isSpecialExecuted = false;
            //add for disc back up
            if (jobItem.InnerJobUtility.Type == JobType.BackupJob)
            {
                // The Type check comes first, so this cast is expected to succeed.
                var job = jobItem.InnerJobUtility as BackupJob;
                if (job.JobTarget == JobTarget.Target_Disc)
                {
                    switch (job.JobStatus.ODDBackupStep)
                    {
                        case ODDBackupStep.STATE_COPY:
                            remainningTime = ResourceProvider.LoadString("IDS_COPYING");
                            break;
                        // Encrypted compression that needs a password shows a generic in-progress
                        // text instead of "compressing".
                        case ODDBackupStep.STATE_COMPRESS:
                            //add for disc encryption in progress
                            if (!Utilities.Extensions.Extension.IsNull(job.Option)
                                && job.Option.UICompressLevel == CompressLevel.CL_Encrypt
                                && job.Option.IsNeedPassword)
                            {
                                remainningTime = ResourceProvider.LoadString("IDS_EXECUTED_IN_PROGRESS_TEXT");
                            }
                            else
                            {
                                remainningTime = ResourceProvider.LoadString("IDS_COMPRESSING");
                            }
                            break;
                        case ODDBackupStep.STATE_BURN:
                            // Shows the burning phase text followed by its progress, for example
                            // the phase then "45%".
                            remainningTime = String.Format("{0} {1}%", job.JobStatus.BurningPhase, job.JobStatus.BurningPhaseProgress);
                            break;
                    }

                    isSpecialExecuted = true;
                }
            }

            return isSpecialExecuted;
        }
    }
}
