/*
 * Turns a job row into status presentation for the home list, with the converter parameter
 * choosing the output. "Information" gives a status or error text. "TextDecorations" gives an
 * underline and "Cursor" gives a hand cursor, both only when the active job's error can be clicked
 * for details. values[0] must be the UIJobItem; values[1] is only checked for unset or null before
 * conversion proceeds. Any exception is swallowed, and whatever retVal holds at that point (often
 * null) is returned.
 */
using System;
using System.Globalization;
using Utilities.Common;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using BackItUp.Infrastructure.CommonUtility;
using BackItUp.Infrastructure.Extensions;
using BIUCore.Models;
using BackItUp.NLogger;
using BackItUp.Infrastructure.Models;
using BIUCore.Error;

namespace BackItUp.Modules.Home.Converter
{
    public class JobResultConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts a list paramters from controls to the source of controls refer to target
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            object retVal = null;
            // Both bindings must have resolved, otherwise no value is produced. values[1] is never
            // read beyond this check and the null check below.
            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return retVal;
            }

            if (values[0] == null || values[1] == null)
            {
                return retVal;
            }

            try
            {
                // If values[0] is not a UIJobItem, item is null and the first member access
                // throws. The catch below then turns this into a null result.
                UIJobItem item = values[0] as UIJobItem;
                // A parameter other than the three listed matches no case and yields null.
                switch ((string)parameter)
                {
                    case "Information":
                        // An inactive job always shows the how-to-activate hint, whatever its
                        // state or error.
                        if (item.InnerJobUtility.IsActived)
                        {
                            // While the job is running, no information text is produced and retVal
                            // stays null.
                            if (!JobUtility.GetIsJobRunning(item.InnerJobUtility.JobStatus.UIState))
                            {
                                // The order matters: SourcesChanged and PartiallyCheck are checked
                                // before the error, so they win over any stored error.
                                if (item.InnerJobUtility.JobStatus.UIState == UIJobState.SourcesChanged)
                                {
                                    retVal = Utilities.Common.ResourceProvider.LoadString("IDS_HOME_STATUS_SOURCE_CHANGED");
                                }
                                else if (item.InnerJobUtility.JobStatus.UIState == UIJobState.PartiallyCheck)
                                {
                                    // Under PartiallyCheck, schedule types other than continuous,
                                    // daily, weekly and monthly leave retVal null.
                                    if (item.InnerJobUtility.JobScheduleOption.ScheduleType == JobScheduleType.Continously)
                                    {
                                        retVal = Utilities.Common.ResourceProvider.LoadString("IDS_BACKUP_WILL_BE_STARTED_IN_A_WHILE");
                                    }
                                    else if (item.InnerJobUtility.JobScheduleOption.ScheduleType == JobScheduleType.Daily ||
                                             item.InnerJobUtility.JobScheduleOption.ScheduleType == JobScheduleType.Weekly ||
                                        item.InnerJobUtility.JobScheduleOption.ScheduleType == JobScheduleType.Monthly)
                                    {
                                        retVal = Utilities.Common.ResourceProvider.LoadString("IDS_BACKUP_WILL_BE_STARTED_ON_SCHEDULED_TIME");
                                    }
                                }
                                else if (item.InnerJobUtility.Error != null && item.InnerJobUtility.Error.ErrorCode != BIUCore.Error.ErrorCode.ERR_OK)
                                {
                                    // A user abort shows the formatted last-run time instead of
                                    // the error message.
                                    if (item.InnerJobUtility.Error.ErrorCode == ErrorCode.ERR_USER_ABORT)
                                    {
                                        retVal = item.InnerJobUtility.GetFormattedUserAbortTime(item.InnerJobUtility.LastRunTime);
                                    }
                                    else if ((int)item.InnerJobUtility.Error.ErrorCode == 502)
                                    {
                                        BackupJob job = item.InnerJobUtility as BackupJob;
                                        if (job != null)
                                        {
                                            // For BackItUp_Online the error message is shown as
                                            // is. Other online targets get a generic error string
                                            // in which the literal "Ellemex BackItUp" is replaced
                                            // by that cloud's name.
                                            if (job.ExtendJobTarget.OnlineTarget == OnlineTarget.BackItUp_Online)
                                            {
                                                retVal = item.InnerJobUtility.Error.Message;
                                            }
                                            else
                                            {
                                                string onlineName = BIUCore.Cloud.CloudHelper.GetCloudNameByOnlineTarget(job.ExtendJobTarget.OnlineTarget, job.ExtendJobTarget?.OnlineServiceInfo?.Host);
                                                retVal = Utilities.Common.ResourceProvider.LoadString("IDS_REASON_OPERATION_ONLINE_UNKNOWN_ERROR").Replace("Ellemex BackItUp", onlineName);
                                            }
                                        }
                                        else
                                        {
                                            retVal = item.InnerJobUtility.Error.Message;
                                        }
                                    }
                                    else
                                    {
                                        retVal = item.InnerJobUtility.Error.Message;
                                    }
                                }
                                else
                                {
                                    // Reached when there is no error or the code is ERR_OK: the
                                    // formatted last-run time is shown.
                                    retVal = item.InnerJobUtility.GetFormattedTime(item.InnerJobUtility.LastRunTime);
                                }
                            }
                        }
                        else
                        {
                            retVal = Utilities.Common.ResourceProvider.LoadString("IDS_HOWTOACTIVEJOB");
                        }
                        break;
                    case "TextDecorations":
                        // This condition matches the one in the "Cursor" case, so text that is
                        // underlined also gets the hand cursor. Both must be changed together.
                        if (item.InnerJobUtility.IsActived && item.InnerJobUtility.Error != null && item.InnerJobUtility.Error.ErrorCode != BIUCore.Error.ErrorCode.ERR_OK)
                        {
                            // Any of these three checks sets the underline. When none matches,
                            // null is returned and no decoration is applied.
                            if (item.InnerJobUtility.Error.FailedFileList.Count > 0)
                            {
                                retVal = TextDecorations.Underline;
                            }

                            /* add for support event viewer*/
                            if (item.InnerJobUtility.Error.ErrorCode == ErrorCode.ERR_WRITE_EVENT_TO_EVENT_VIEWER)
                            {
                                retVal = TextDecorations.Underline;
                            }

                            if (item.InnerJobUtility.Error.ErrorCode == ErrorCode.ERR_BACKUP_SUCCESS_REMOTE_CLEAR_SURPLUSVERSION)
                            {
                                retVal = TextDecorations.Underline;
                            }
                        }
                        break;
                    case "Cursor":
                        if (item.InnerJobUtility.IsActived && item.InnerJobUtility.Error != null && item.InnerJobUtility.Error.ErrorCode != BIUCore.Error.ErrorCode.ERR_OK)
                        {
                            // Uses the same three triggers as "TextDecorations".
                            if (item.InnerJobUtility.Error.FailedFileList.Count > 0)
                            {
                                retVal = Cursors.Hand;
                            }

                            /* add for support event viewer*/
                            if (item.InnerJobUtility.Error.ErrorCode == ErrorCode.ERR_WRITE_EVENT_TO_EVENT_VIEWER)
                            {
                                retVal = Cursors.Hand;
                            }

                            if (item.InnerJobUtility.Error.ErrorCode == ErrorCode.ERR_BACKUP_SUCCESS_REMOTE_CLEAR_SURPLUSVERSION)
                            {
                                retVal = Cursors.Hand;
                            }
                        }
                        break;
                }

            }
            catch { }

            return retVal;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only: converting back always throws.
            throw new NotSupportedException();
        }
    }
}
