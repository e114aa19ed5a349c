/*
 * Static extension helpers that turn job objects into the UI's answers and text: state checks,
 * relative dates, remaining-time strings, progress lines, confirmation dialogs, online target
 * addresses and type names, most of it built from localized resource strings. GetEstimatedTime and
 * IsNeedRefreshEstimatedTimeOnUI work as a pair. The caller keeps the RefreshFrequencyType the
 * first one chose, plus the time it last updated the text, and later asks the second whether the
 * text should be rebuilt. HandleSpecialError starts the recovery chain for a missing source or
 * target folder: prompt, browse, detect the drive type, clean stale history, save, then queue or
 * start the job and publish an update event. The class has no fields, so any shared state lives in
 * the job objects and the global job manager.
 */
using System;
using System.Diagnostics;
using System.Linq;
using RenviDor;
using JobType = BIUCore.Models.JobType;
using LocalFileRestore;
using BackItUp.NLogger;
using BIUCore.Models;
using Utilities.Common;
using Utilities.Extensions;
using BIUCore.Cloud;
using BackItUp.Infrastructure.Models;
using BackItUp.Infrastructure.UserInterop;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Events;
using static BIUCore.DataManager;
using BackItUp.Infrastructure.Events;
using BIUCore.Database;
using BIUCore.Migration;
using BIUCore.Core;
using System.Windows;
using BackItUp.Infrastructure.EllemexAPIWrapper;
using Alphaleonis.Win32.Filesystem;
using BackItUp.Infrastructure.Core;
using BackItUp.Theme;
using BIUCore.Error;
using BIUCore.Native;
using static Utilities.Extensions.Extension;
using BIUCore.Converter;
using BackItUp.Infrastructure.CommonUtility;

namespace BackItUp.Infrastructure.Extensions
{
    public static class JobExtension
    {        
        /// <summary>
        /// Refresh cadence chosen by GetEstimatedTime from the size of the remaining span and read
        /// back by IsNeedRefreshEstimatedTimeOnUI. None never asks for a refresh, and Immediate
        /// always does.
        /// </summary>
        public enum RefreshFrequencyType
        {
            None,
            Immediate,
            Every1Minute,
            Every15Minutes,
            Every30Minutes
        }
        
        /// <summary>
        /// Looks only at the engine's RunningState, not the UI state. A null job or a null status
        /// counts as not running.
        /// </summary>
        public static bool GetIsJobRealRunning(this Job job)
        {
            if (job != null && job.JobStatus != null &&
               job.JobStatus.RunningState == JobState.Running)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// True only when the UI state is exactly Pre_Indexing. A null job or a null status gives
        /// false.
        /// </summary>
        public static bool GetIsPreIndexing(this Job job)
        {
            if (job != null && job.JobStatus != null &&
                job.JobStatus.UIState == UIJobState.Pre_Indexing)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Relies on the declaration order of UIJobState: Indexing and every state declared after
        /// it count as running or indexing, and every earlier state does not. A null job or a null
        /// status gives false.
        /// </summary>
        public static bool GetIsJobRunningOrIndexing(this Job job)
        {
            if (job == null || job.JobStatus == null)
            {
                return false;
            }

            if (job.JobStatus.UIState < UIJobState.Indexing)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds an "N units ago" phrase from the gap between today's date and the given date,
        /// taking the largest unit that fits.
        /// </summary>
        public static string GetCustomTimeCompareToNowDetail(DateTime time)
        {
            string strRet = String.Empty;
            long total_second = 0;
            // Both sides are cut to midnight, so the difference is always a whole number of days
            // times 86400. A time earlier today gives 0; a time three days ago gives 259200.
            total_second = (long)(DateTime.Now.Date - time.Date).TotalSeconds;

            long total_second_min = 60;
            long total_second_hour = total_second_min * 60;
            long total_second_day = total_second_hour * 24;
            long total_second_week = total_second_day * 7;
            // A month is a fixed 30 days and a year a fixed 365 days. For example, 40 days gives
            // 3456000 seconds, which is at least 2592000, so the result is "1 months ago".
            long total_second_month = total_second_day * 30;
            long total_second_year = total_second_day * 365;

            // A future date only gets the "tomorrow" text inside this open range. Any other
            // negative difference falls to the MM/dd/yyyy branch at the end.
            if (total_second < 0 && total_second > -total_second_day)
            {
                strRet = ResourceProvider.LoadString("IDS_TOMORROW");
            }
            else if (total_second >= total_second_year)
            {
                // Integer division truncates, so 700 days gives "1 years ago".
                long count_years = total_second / total_second_year;
                strRet = string.Format("{0} years ago", count_years);
            }
            else if (total_second >= total_second_month && total_second < total_second_year)
            {
                long count_months = total_second / total_second_month;
                strRet = string.Format("{0} months ago", count_months);
            }
            else if (total_second >= total_second_week && total_second < total_second_month)
            {
                long count_weeks = total_second / total_second_week;
                strRet = string.Format("{0} weeks ago", count_weeks);
            }
            else if (total_second >= total_second_day && total_second < total_second_week)
            {
                long count_days = total_second / total_second_day;
                strRet = string.Format("{0} days ago", count_days);
            }
            else if (total_second >= total_second_hour && total_second < total_second_day)
            {
                long count_hours = total_second / total_second_hour;
                strRet = string.Format("{0} hours ago", count_hours);
            }
            else if (total_second >= total_second_min && total_second < total_second_hour)
            {
                long count_mins = total_second / total_second_min;
                strRet = string.Format("{0} minutes ago", count_mins);
            }
            else if (total_second >= 0 && total_second < total_second_min)
            {
                // Reached when the date is today's date, because the difference is then exactly 0.
                strRet = "Right now";
            }
            else
            {
                strRet = time.ToString("MM/dd/yyyy");
            }

            return strRet;
        }

        /// <summary>
        /// Coarser form of the detail method: today, yesterday, "N days ago" for 2 to 6 days, and
        /// the plain date otherwise.
        /// </summary>
        public static string GetCustomTimeCompareToNowSimple(DateTime time)
        {
            string strRet = String.Empty;
            long total_second = 0;
            // As in the detail method, only calendar dates are compared, so the result is a whole
            // number of days in seconds.
            total_second = (long)(DateTime.Now.Date - time.Date).TotalSeconds;

            long total_second_day = 60 * 60 * 24;
            long total_second_week = total_second_day * 7;

            if (total_second < 0 && total_second > -total_second_day)
            {
                strRet = ResourceProvider.LoadString("IDS_TOMORROW");
            }
            else if (total_second >= total_second_day && total_second < total_second_week)
            {
                // Inside the outer branch this is true only for exactly one day back, 86400
                // seconds. For example, 2 days back gives 172800 and produces "2 days ago".
                if (total_second < 2 * total_second_day && total_second >= total_second_day)
                {
                    strRet = ResourceProvider.LoadString("IDS_YESTERDAY");
                }
                else
                {
                    long count_days = total_second / total_second_day;
                    strRet = string.Format("{0} days ago", count_days);
                }
            }
            else if (total_second >= 0 && total_second < total_second_day)
            {
                // The same calendar day gives 0 here and shows the "today" text.
                strRet = ResourceProvider.LoadString("IDS_TODAY");
            }
            else
            {
                // Covers 7 or more days back and future dates outside the tomorrow range.
                strRet = time.ToString("MM/dd/yyyy");
            }

            return strRet;
        }

        /// <summary>
        /// Like the simple form, but today, tomorrow and yesterday also append the short clock time
        /// of the given moment.
        /// </summary>
        public static string GetCustomTimeCompareToNowDate(DateTime time)
        {
            string strRet = string.Empty;
            // Both dates are midnight values, so TotalDays is always a whole number: 0 for today,
            // -1 for tomorrow, 1 for yesterday, and so on.
            TimeSpan daysBetween = DateTime.Now.Date - time.Date;
            if (daysBetween.TotalDays < 1 && daysBetween.TotalDays >= 0)
            {
                strRet = ResourceProvider.LoadString("IDS_TODAY");
                strRet += " ";
                strRet += time.ToShortTimeString();
            }
            else if (daysBetween.TotalDays < 0 && daysBetween.TotalDays >= -1)
            {
                strRet = ResourceProvider.LoadString("IDS_TOMORROW");
                strRet += " ";
                strRet += time.ToShortTimeString();
            }
            else if (daysBetween.TotalDays < 2 && daysBetween.TotalDays >= 1)
            {
                strRet = ResourceProvider.LoadString("IDS_YESTERDAY");
                strRet += " ";
                strRet += time.ToShortTimeString();
            }
            else if (daysBetween.TotalDays < 6 && daysBetween.TotalDays >= 1)
            {
                strRet = ResourceProvider.LoadString("IDS_DATETIME_DAYSAGO").Replace("[DAYS]", ((int)daysBetween.TotalDays).ToString());
            }
            else
            {
                // Covers 6 or more days back and any future date beyond tomorrow, using the
                // current culture's short date pattern.
                strRet = time.ToShortDateString();
            }

            return strRet;
        }

        /// <summary>
        /// A run-once job uses the "canceled" wording and a scheduled job uses "aborted". The
        /// relative date replaces the [DATETIME] placeholder in both.
        /// </summary>
        public static string GetFormattedUserAbortTime(this Job job, DateTime time)
        {
            string strStatus = string.Empty;
            string strTime = string.Empty;
            // get the time
            strTime = GetCustomTimeCompareToNowDate(time);

            // The job and its schedule option are dereferenced without a null check, so callers
            // must pass a job whose schedule is set.
            if (job.JobScheduleOption.ScheduleType == JobScheduleType.OnlyOnce)
            {
                strStatus = ResourceProvider.ReplacePlaceHolder(ResourceProvider.LoadString("IDS_HOME_STATUS_LAST_BACKUP_CANCELED_EX"), "[DATETIME]", strTime);
            }
            else
            {
                strStatus = ResourceProvider.ReplacePlaceHolder(ResourceProvider.LoadString("IDS_HOME_STATUS_LAST_BACKUP_ABORTED_EX"), "[DATETIME]", strTime);
            }
            return strStatus;
        }

        /// <summary>
        /// Status line for the last completed backup. DateTime.MinValue means no backup has been
        /// recorded.
        /// </summary>
        public static string GetFormattedTime(this Job job, DateTime time)
        {
            string strStatus = string.Empty;
            string strTime = string.Empty;

            if (time.Equals(DateTime.MinValue))
            {
                return ResourceProvider.LoadString("IDS_HOME_STATUS_NO_BACKUP");
            }

            // get the time
            strTime = GetCustomTimeCompareToNowDate(time);

            //job is once run
            if (job.JobScheduleOption.ScheduleType == JobScheduleType.OnlyOnce)
            {
                // The run-once text is filled with a {0} format slot, but the scheduled text uses
                // a [DATETIME] placeholder. Each resource string must keep its own style.
                strStatus = string.Format(ResourceProvider.LoadString("IDS_HOME_STATUS_LAST_BACKUP_AT"), strTime);
            }
            else
            {
                strStatus = ResourceProvider.ReplacePlaceHolder(ResourceProvider.LoadString("IDS_HOME_STATUS_LAST_BACKUP_COMPLETED_EX"), "[DATETIME]", strTime);
            }
            return strStatus;
        }

        /// <summary>
        /// Checks a password against the job's stored data according to the data version. It
        /// returns false when the job has no file path, when the version is the current one, or
        /// when parsing fails.
        /// </summary>
        public static bool IsCorrectPassword(this Job job, string password, BackupOption option, DataVersion version)
        {
            bool ret = false;

            if (!string.IsNullOrEmpty(job.JobFilePath) && version != DataVersion.CURRENTVERION)
            {
                // for backup 3.x format data and earlier, we have two data format, use backupoption's password
                if (version == DataVersion.THREEINTHREE || version == DataVersion.THREEPOINTTWO)
                {
                    // Ordinal compare for these older formats, case-sensitive because ignoreCase
                    // is false. An empty password matches only an empty stored one.
                    if (string.Compare(option.Password, password, false) == 0)
                    {
                        ret = true;
                    }
                }
                else // for 16.0.x, 17.5.x and new 3.x   
                {
                    try
                    {
                        // Loads the old job file and hands the candidate password to the parsed
                        // job data. The data then reports whether the password is valid through a
                        // property read.
                        MigratedJob _oldJob = BaseMigration.ParseOldJob(READ_DATA_TYPES.READ_ALL_SAVED_DATA, job.JobFilePath, true);
                        if (_oldJob.JobData != null)
                        {
                            _oldJob.JobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_PASSWORD, password);
                            ret = _oldJob.JobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IS_PASSWORD_VALID);

                            if (ret)
                            {
                                // A successful check writes the password back into the caller's
                                // BackupOption, so the later steps can open the data without
                                // asking again.
                                option.Password = password;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any parse or property failure is only logged, and the method returns
                        // false as if the password were wrong.
                        LogHelper.UILogger.Debug("IsCorrectPassword ", ex);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Overload for a backup job that chooses the check by the format of the job file, not by a
        /// version value supplied by the caller.
        /// </summary>
        public static bool IsCorrectPassword(this BackupJob job, string password)
        {
            bool isOldJobFormat = false;
            bool ret = false;

            //get the lastest file
            if (!string.IsNullOrEmpty(job.JobFilePath) &&
                RestorePointManager.IsOldJobFormat(job.JobFilePath))
            {
                // Once the file is old format, the stored-option comparison below is skipped. For
                // such files the only answer is the one the parsed job data gives.
                isOldJobFormat = true;

                try
                {
                    MigratedJob _oldJob = BaseMigration.ParseOldJob(READ_DATA_TYPES.READ_ALL_SAVED_DATA, job.JobFilePath, true);
                    if (_oldJob.JobData != null)
                    {
                        _oldJob.JobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_PASSWORD, password);
                        ret = _oldJob.JobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IS_PASSWORD_VALID);

                        if (ret)
                        {
                            // On success the job's own option takes the password.
                            job.Option.Password = password;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.UILogger.Debug("IsCorrectPassword ", ex);
                }
            }

            //for backup 3.x format data and earlier, we have two data format, use backupoption's password
            if (!isOldJobFormat && string.Compare(job.Option.Password, password, false) == 0)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Turns a remaining-time span into localized text. It also sets how often that text should
        /// be refreshed: every minute under 4 hours, every 15 minutes under a day, every 30 minutes
        /// beyond that.
        /// </summary>
        public static string GetEstimatedTime(TimeSpan span, ref RefreshFrequencyType refreshFrequencyType)
        {
            string strTime = string.Empty;

            // A zero span returns empty text and asks for an immediate refresh, so the display
            // updates as soon as a real estimate arrives.
            if (0 == span.TotalSeconds)
            {
                refreshFrequencyType = RefreshFrequencyType.Immediate;
                return strTime;
            }

            // Negative spans also land here, since their TotalMinutes is below 1.
            if (span.TotalMinutes < 1)
            {
                refreshFrequencyType = RefreshFrequencyType.Every1Minute;
                strTime = ResourceProvider.LoadString("IDS_REMAININGTIME_LESSTHAN1M");
            }
            else if (span.TotalMinutes >= 1 && span.TotalHours < 1)
            {
                refreshFrequencyType = RefreshFrequencyType.Every1Minute;
                // The TotalMinutes test catches exactly 60 seconds. The Minutes test also catches
                // spans such as 1 minute 40 seconds.
                if (1 == span.TotalMinutes)
                {
                    strTime = ResourceProvider.LoadString("IDS_REMAININGTIME_1_MINUTE");
                }
                else if (1 == span.Minutes)
                {
                    strTime = ResourceProvider.LoadString("IDS_REMAININGTIME_1_MINUTE");
                }
                else
                {
                    strTime = ResourceProvider.LoadString("IDS_REMAININGTIME_MINUTES").Replace("[MINUTES]", span.Minutes.ToString());
                }
            }
            else if (span.TotalHours >= 1 && span.TotalHours < 4)
            {
                refreshFrequencyType = RefreshFrequencyType.Every1Minute;
                if (1 == span.Hours && 0 == span.Minutes)
                {
                    strTime = ResourceProvider.LoadString("IDS_REMAININGTIME_1_HOUR");
                }
                else if (1 == span.Hours && 1 == span.Minutes)
                {
                    strTime = ResourceProvider.LoadString("IDS_REMAININGTIME_1_HOUR_1_MINUTE");
                }
                else if (1 == span.Hours && span.Minutes > 1)
                {
                    strTime = ResourceProvider.LoadString("IDS_REMAININGTIME_1_HOUR_MINUTES").Replace("[MINUTES]", span.Minutes.ToString());
                }
                else if (span.Hours > 1 && 0 == span.Minutes)
                {
                    strTime = ResourceProvider.LoadString("IDS_REMAININGTIME_HOURS").Replace("[HOURS]", span.Hours.ToString());
                }
                else if (span.Hours > 1 && 1 == span.Minutes)
                {
                    strTime = ResourceProvider.LoadString("IDS_REMAININGTIME_HOURS_1_MINUTE").Replace("[HOURS]", span.Hours.ToString());
                }
                else if (span.Hours > 1 && span.Minutes > 1)
                {
                    strTime = ResourceProvider.LoadString("IDS_REMAININGTIME_HOURSMINUTES").Replace("[HOURS]", span.Hours.ToString()).Replace("[MINUTES]", span.Minutes.ToString());
                }
                else
                {
                    strTime = ResourceProvider.LoadString("IDS_REMAININGTIME_HOURSMINUTES").Replace("[HOURS]", span.Hours.ToString()).Replace("[MINUTES]", span.Minutes.ToString());
                }
            }
            else if (span.TotalHours >= 4 && span.TotalHours < 24)
            {
                refreshFrequencyType = RefreshFrequencyType.Every15Minutes;
                strTime = ResourceProvider.LoadString("IDS_REMAININGTIME_HOURS").Replace("[HOURS]", span.Hours.ToString());
            }
            else if (span.TotalHours >= 24)
            {
                refreshFrequencyType = RefreshFrequencyType.Every30Minutes;
                if (1 == span.Days && 0 == span.Hours)
                {
                    strTime = ResourceProvider.LoadString("IDS_REMAININGTIME_1_DAY"); //1 day
                }
                else if (1 == span.Days && 1 == span.Hours)
                {
                    strTime = ResourceProvider.LoadString("IDS_REMAININGTIME_1_DAY_1_HOUR"); //1 day 1 hour
                }
                else if (1 == span.Days && span.Hours > 1)
                {
                    strTime = ResourceProvider.LoadString("IDS_REMAININGTIME_1_DAYS_HOURS").Replace("[HOURS]", span.Hours.ToString()); //1 day, (h)hour
                }
                else if (span.Days > 1 && 0 == span.Hours)
                {
                    strTime = ResourceProvider.LoadString("IDS_REMAININGTIME_DAYS").Replace("[DAYS]", span.Days.ToString()); //(d)days
                }
                else if (span.Days > 1 && 1 == span.Hours)
                {
                    strTime = ResourceProvider.LoadString("IDS_REMAININGTIME_DAYS_1_HOUR").Replace("[DAYS]", span.Days.ToString()); //(d)days, 1 hour
                }
                else if (span.Days > 1 && span.Hours > 1)
                {
                    strTime = ResourceProvider.LoadString("IDS_REMAININGTIME_DAYSHOURS").Replace("[DAYS]", span.Days.ToString()).Replace("[HOURS]", span.Hours.ToString());
                }
                else
                {
                    strTime = ResourceProvider.LoadString("IDS_REMAININGTIME_DAYSHOURS").Replace("[DAYS]", span.Days.ToString()).Replace("[HOURS]", span.Hours.ToString());
                }
            }

            return strTime;
        }

        /// <summary>
        /// Check whether needs to refresh the estimated Time on UI
        /// </summary>
        /// <param name="refreshFrequencyType"></param>
        /// <param name="lastUpdateTime"></param>
        /// <returns></returns>
        public static bool IsNeedRefreshEstimatedTimeOnUI(RefreshFrequencyType refreshFrequencyType, DateTime lastUpdateTime)
        {
            // Starts as true, so an enum value that matches no case falls through to the default
            // branch and still asks for a refresh.
            bool result = true;
            TimeSpan ts = DateTime.Now.Subtract(lastUpdateTime);
            switch (refreshFrequencyType)
            {
                case RefreshFrequencyType.None:
                    result = false;
                    break;
                case RefreshFrequencyType.Immediate:
                    result = true;
                    break;
                case RefreshFrequencyType.Every1Minute:
                    if (ts.TotalMinutes >= 1)
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                    break;
                case RefreshFrequencyType.Every15Minutes:
                    if (ts.TotalMinutes >= 15)
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                    break;
                case RefreshFrequencyType.Every30Minutes:
                    if (ts.TotalMinutes >= 30)
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                    break;
                default:
                    break;
            }           

            return result;
        }

        /// <summary>
        /// Returns true when the job's error code is one this method takes over: a missing source
        /// folder or a missing target folder. Other codes, a null job or a null error give false,
        /// and the caller handles those itself.
        /// </summary>
        public static bool HandleSpecialError(this Job job)
        {
            bool handle = true;
            if (job == null || job.Error == null)
            {
                return false;
            }

            ErrorCode errorCode = job.Error.ErrorCode;
            switch (errorCode)
            {
                case ErrorCode.SourceFolderNotFound:
                case ErrorCode.TargetFolderNotFound:
                    // The cast yields null for a job that is not a BackupJob. The handler then
                    // returns at once, but this method still reports the error as handled.
                    HandleHDDTargetNotExistError(job as BackupJob);
                    break;
                default:
                    handle = false;
                    break;
            }

            return handle;
        }

        /// <summary>
        /// Interactive recovery for a backup whose folder is gone. It repeats the prompt until the
        /// user gives up or picks an accessible folder, then persists the job and restarts or
        /// queues it.
        /// </summary>
        private static void HandleHDDTargetNotExistError(BackupJob bkJob)
        {
            LogHelper.UILogger.Info("HandleHDDTargetNotExistError");

            if (bkJob == null)
            {
                return;
            }

            string strNewTargetPath;
            // Exits only in two ways: the user supplies no existing folder, which returns without
            // saving, or the chosen folder proves accessible, which breaks out of the loop.
            while (true)
            {
                //Show missing dialog
                strNewTargetPath = ShowMissingTargetFolderDialog(bkJob.TargetPath, bkJob.JobName);

                LogHelper.UILogger.InfoFormat("User select new path:{0}", strNewTargetPath);

                //User exit
                if (!Directory.Exists(strNewTargetPath))
                {
                    LogHelper.UILogger.InfoFormat("User select new path:{0} is not existed", strNewTargetPath);
                    return; // exit, wait next time to retry               
                }

                // The new path is assigned before the access check. If the check fails, the next
                // prompt shows this new path as the missing target.
                bkJob.TargetPath = strNewTargetPath;

                System.IO.DriveType dkType = BIUCore.Migration.ZenraRioInstance.Instance.GetDriverType(strNewTargetPath);
                LogHelper.UILogger.InfoFormat("GetDriverType = {0}", dkType);
                // Only fixed, network and removable drives change JobTarget and refresh the
                // logical disk details. Any other drive type keeps the job's previous target kind.
                switch (dkType)
                {
                    case System.IO.DriveType.Fixed:
                        bkJob.JobTarget = JobTarget.HardDisk;
                        BackupJob.FillTargetPathLogicalDiskInfo(bkJob);
                        break;
                    case System.IO.DriveType.Network:
                        bkJob.JobTarget = JobTarget.Network;
                        BackupJob.FillTargetPathLogicalDiskInfo(bkJob);
                        break;
                    case System.IO.DriveType.Removable:
                        bkJob.JobTarget = JobTarget.RemovableDisk;
                        BackupJob.FillTargetPathLogicalDiskInfo(bkJob);
                        break;
                }

                if (BackupJob.IsTargetAccessible(bkJob))
                {
                    LogHelper.UILogger.InfoFormat("New target {0} can access, using this folder", strNewTargetPath);
                    break;
                }
            }

            // Must run before SaveJob, so that a cleared LastBackupFile and a cleared database are
            // saved together with the new path.
            CheckAndCleanHistoryRecord(bkJob);

            //save the job 
            UIJobManagerInstance.SaveJob(bkJob);

            //Auto resume the backup job
            if (UIJobManagerInstance.RunningJob != null)
            {
                //if there is other job runnning now, save UI status, put this job in queue
                UIJobManagerInstance.SetTempAbortJob(bkJob);
                // With another job running, this job is parked as temporarily aborted rather than
                // started, so the two jobs do not run at once.
                LogHelper.UILogger.DebugFormat("HandleHDDTargetNotExistError, has Running job, set this job as SetTempAbortJob, Job:{0}", bkJob);
            }
            else
            {
                //if there is no other job running, start this job final   
                UIJobManagerInstance.ForceStart(bkJob, () =>
                {
                    // The callback runs when the forced start proceeds. It maps the job type to
                    // tracking fields and sends them, with zeroed counters and empty text fields.
                    var result = CommonUtility.JobUtility.JobTypeToEllemexGuideRunOperation(bkJob.Type);
                    EllemexGuideHelper.SendEllemexGuideTracking(new EllemexGuideTracking(result.Item1,
                                    result.Item2,
                                    result.Item3,
                                    result.Item4, 0, 0, string.Empty, string.Empty));
                });   
            }

            try
            {
                // Tells listeners that job sources or targets changed, with a null payload. A
                // locator or publish failure is logged and does not undo the saved job.
                var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
                if (eventAggregator != null)
                {
                    eventAggregator.GetEvent<UpdateJobSourcesEvent>().Publish(null);
                }
            }
            catch (Exception ex_event)
            {
                LogHelper.UILogger.Error("Publish event failed", ex_event);
            }             
        }

        /// <summary>
        /// Shows a yes or no prompt naming the job and its old path. Only "yes" opens a folder
        /// browser. Any other outcome, and any exception, returns an empty string.
        /// </summary>
        private static string ShowMissingTargetFolderDialog(string targetFolder, string jobName)
        {
            string newTargetFolder = string.Empty;
            try
            {
                string strCaption = ResourceProvider.LoadString("IDS_SELECT_NEW_TARGET_CAPTION");
                string strDesc = ResourceProvider.LoadString("IDS_SELECT_NEW_TARGET_DESCRIPTION");
                string strYesButtonText = ResourceProvider.LoadString("IDS_SELECT_NEW_TARGET_YES");
                string strNoButtonText = ResourceProvider.LoadString("IDS_SELECT_NEW_TARGET_NO");

                // A null icon name is passed straight through, so the dialog helper decides what
                // icon to show, if any.
                string strIconName = null;

                strCaption = strCaption.Replace("[JOB_NAME]", jobName);

                strDesc = strDesc.Replace("[JOB_TARGET_PATH]", targetFolder);
                strDesc = strDesc.Replace("[JOB_NAME]", jobName);

                bool? result = TaskDialogHelper.ShowTaskDialog(strCaption, strDesc, strYesButtonText, strNoButtonText, strIconName);
                if (result == true)
                {
                    ///Show dialog again
                    newTargetFolder = PathHelper.BrowseFolder(strCaption, string.Empty);
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("ShowMissingTargetFolderDialog", ex);
            }

            return newTargetFolder;
        }
        
        /// <summary>
        /// Drops the job's local history when the last recorded backup index file no longer exists
        /// at the new location, so later runs do not build on a missing file.
        /// </summary>
        private static void CheckAndCleanHistoryRecord(BackupJob bkJob)
        {
            LogHelper.UILogger.InfoFormat("CheckAndCleanHistoryRecord, Job={0}", bkJob);
            //If last backup file is not existed, should clean local database records
            if (bkJob.LastBackupFile != null && !File.Exists(bkJob.LastBackupFile.NbixFilePath))
            {
                LogHelper.UILogger.InfoFormat("database.CleanDatabaseRecords, Job={0}", bkJob);
                // The database is keyed by the job ID, and all of its records for this job are
                // removed, not only the entry for the missing file.
                BackupDatabase database = new BackupDatabase(bkJob.JobID);
                database.CleanDatabaseRecords();
                bkJob.LastBackupFile = null;
            }
        }

        /// <summary>
        /// Get odd backup job progress description from backup job status
        /// </summary>
        /// <param name="backupJob">The instance of backup job</param>
        /// <returns>The description of odd backup job</returns>
        public static string GetODDBackupJobProgressDescription(this BackupJob backupJob)
        {
            // Gives empty text for a null job or a job that is not an optical-disc backup. The
            // caller can therefore call it on any backup job.
            if (backupJob.IsNull() || backupJob.JobTarget != JobTarget.ODD)
            {
                return string.Empty;
            }

            string progressDescription = string.Empty;
            // Each disc step has its own wording. An unknown step leaves the text empty. For
            // example, WriteToODD at 40% overall and 75% burn reads "40%, <phase> 75%".
            switch (backupJob.JobStatus.ODDBackupStep)
            {
                case ODDBackupStep.InitialODD:
                    progressDescription = $"{backupJob.JobStatus.Progress}%, {ResourceProvider.LoadString("IDS_COPYING")}";
                    break;
                case ODDBackupStep.AddToODD:
                    // During the add step, an unspecified compression level together with a
                    // required password selects the generic "in progress" text instead of the
                    // "compressing" text.
                    if (!backupJob.Option.IsNull() &&
                       backupJob.Option.UICompressLevel == CompressLevel.UNSPECIFIED &&
                        backupJob.Option.IsNeedPassword)
                    {
                        progressDescription = $"{backupJob.JobStatus.Progress}%, {ResourceProvider.LoadString("IDS_EXECUTED_IN_PROGRESS_TEXT")}";
                        break;
                    }
                    progressDescription = $"{backupJob.JobStatus.Progress}%, {ResourceProvider.LoadString("IDS_COMPRESSING")}";
                    break;
                case ODDBackupStep.WriteToODD:
                    progressDescription = $"{backupJob.JobStatus.Progress}%, {backupJob.JobStatus.BurningPhase} {backupJob.JobStatus.BurningPhaseProgress}%";
                    break;
                default:
                    break;
            }
            return progressDescription;
        }

        /// <summary>
        /// Get backup job progress description from backup job status
        /// </summary>
        /// <param name="job">The instance of job</param>
        /// <returns>The description of backup job</returns>
        public static string GetBackupJobProgressDescription(this Job job)
        {
            string progress = string.Empty;

            BackupJob backupJob = job as BackupJob;

            // if the job is not a valide backup job
            if (backupJob == null)
            {
                return progress;
            }

            try
            {
                if (backupJob.JobTarget == JobTarget.ODD)
                {
                    progress = backupJob.GetODDBackupJobProgressDescription();
                    return progress;
                }

                // For example, 50% with 10 of 20 files gives "50%, 10 / 20" followed by the
                // singular or plural file word. That word is chosen from TotalCount, not from the
                // finished count.
                progress = string.Format("{0}%, {1} / {2} {3}",
                                         backupJob.JobStatus.Progress,
                                         backupJob.JobStatus.FinishedCount,
                                         backupJob.JobStatus.TotalCount,
                                         Utility.GetSingularOrPluralString(backupJob.JobStatus.TotalCount, "IDS_1_FILE", "IDS_N_FILES"));
            }
            catch (Exception ex)
            {
                // An exception, for example from a null status, is logged and the method returns
                // the empty text.
                LogHelper.UILogger.Error("GetBackupJobProgressDescription exception", ex);
            }
            return progress;
        }

        /// <summary>
        /// Get synchronization job progress description from job status
        /// </summary>
        /// <param name="job">The instance of job</param>
        /// <returns>The description of synchronization job</returns>
        public static string GetSyncJobProgressDescription(this Job job)
        {
            string progress = string.Empty;

            var syncJob = job as SyncJob;
            
            // if the job is not a synchronization job
            if (syncJob == null)
            {
                return progress;
            }

            try
            {
                progress = string.Format("{0}%, {1} / {2} {3}",
                                         syncJob.JobStatus.Progress,
                                         syncJob.JobStatus.FinishedCount,
                                         syncJob.JobStatus.TotalCount,
                                         Utility.GetSingularOrPluralString(syncJob.JobStatus.TotalCount, "IDS_1_FILE", "IDS_N_FILES"));
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("GetSyncJobProgressDescription exception", ex);
            }
            return progress;
        }

        /// <summary>
        ///     Show delete Job task dialog for remove job
        /// </summary>
        /// <param name="jobData">jobData of sync job can't be null</param>
        /// <returns></returns>
        public static bool? ShowDeleteJobTaskDialog(this SyncJob jobData, out bool isKeepBackups)
        {
            if (jobData == null)
            {
                throw new ArgumentNullException("Can't be null for ShowDeleteJobTaskDialog");
            }

            string strCaption = ResourceProvider.LoadString("IDS_CONFIRM_PLEASE");
            string strDesc = null;
            strDesc = string.Format(ResourceProvider.LoadString("IDS_CONFIRM_DELETE_SYNC_JOB_DESC"), jobData.JobName);

            var strYesButtonText = ResourceProvider.LoadString("IDS_DELETEJOB_YES");
            var strNoButtonText = ResourceProvider.LoadString("IDS_DELETEJOB_NO");

            isKeepBackups = true;

            return TaskDialogHelper.ShowTaskDialog(strCaption, strDesc, strYesButtonText, strNoButtonText, string.Empty);
        }

        /// <summary>
        ///     Show delete Job task dialog for remove job
        /// </summary>
        /// <param name="jobData">jobData of backup job can't be null</param>
        /// <returns></returns>
        public static bool? ShowDeleteJobTaskDialog(this BackupJob jobData, out bool isKeepBackups)
        {
            if (jobData == null)
            {
                throw new ArgumentNullException("Can't be null for ShowDeleteJobTaskDialog");
            }

            bool isOddOrCloudTarget = (jobData.JobTarget == JobTarget.ODD || jobData.JobTarget == JobTarget.Cloud);

            bool isNeedToShowCheckBox = true;

            string strCaption = ResourceProvider.LoadString("IDS_CONFIRM_PLEASE");
            string strDesc = null;

            strDesc = ResourceProvider.LoadString("IDS_DELETEJOB_DESCRIPTION") + "\r\n\r\n" + ResourceProvider.LoadString("IDS_DELETEJOB_HEADING");

            var strYesButtonText = ResourceProvider.LoadString("IDS_DELETEJOB_YES");
            var strNoButtonText = ResourceProvider.LoadString("IDS_DELETEJOB_NO");

            bool? ret = null;
            isKeepBackups = true;
            if (isNeedToShowCheckBox && !isOddOrCloudTarget)
            {
                // In this overload the dialog reads the checkbox into isKeepBackups, which
                // replaces the default of true set above.
                ret = TaskDialogHelper.ShowTaskDialog(strCaption, strDesc, strYesButtonText, strNoButtonText, string.Empty, 2, true, out isKeepBackups);
            }
            else
            {
                ret = TaskDialogHelper.ShowTaskDialog(strCaption, strDesc, strYesButtonText, strNoButtonText, string.Empty);
            }

            return ret;
        }

        /// <summary>
        /// Picks the web address that opens a cloud backup's storage. Non-cloud jobs, unknown
        /// protocols and unmatched rest-API targets give an empty string.
        /// </summary>
        public static string GetOnlineUrlString(this BackupJob job)
        {
            string url = string.Empty;

            if (job.JobTarget == JobTarget.Cloud)
            {
                switch (job.ExtendJobTarget.ServiceProtocol)
                {
                    case ServiceProtocol.RestApi:
                        switch (job.ExtendJobTarget.OnlineTarget)
                        {
                            case OnlineTarget.EllemexCloud:
                                // The shortener link's flag is true only when someone is signed in
                                // and that user's email matches the job's stored online email.
                                url = CloudHelper.GetShortenerUrl(CloudHelper.ShortenerUrlKeyword.EllemexCloud,
                                                             MyCloudInstance.IsSignedIn && MyCloudInstance.User != null && MyCloudInstance.User.Email == job.Option.OnlineUserEmail ? true : false);

                                string email = job.Option.OnlineUserEmail;
                                if (!string.IsNullOrEmpty(email))
                                {
                                    url += "?email=";
                                    // The email is escaped with Uri.EscapeDataString, so
                                    // characters such as '@' and '+' stay intact inside the query
                                    // string.
                                    url += Uri.EscapeDataString(email);
                                }
                                break;
                            case OnlineTarget.GoogleDrive:
                                url = "https://drive.google.com/drive/my-drive";
                                break;
                            case OnlineTarget.AmazonCloudDrive:
                                url = "https://www.amazon.com/clouddrive/";
                                break;
                            case OnlineTarget.OneDrive:
                                url = "https://onedrive.live.com";
                                break;
                        }
                        break;
                    case ServiceProtocol.WebDav:
                        switch (job.ExtendJobTarget.OnlineTarget)
                        {
                            case OnlineTarget.BOXNET:
                                url = "https://my.pcloud.com/";
                                break;
                            case OnlineTarget.TCloudHiDrive:
                                url = "https://www.magentacloud.de/";
                                break;
                            case OnlineTarget.HiDrive:
                                url = "https://my.hidrive.com/";
                                break;
                            default:
                                // Other WebDAV services use the base address of the configured
                                // service. The null-conditional chain returns null rather than
                                // empty when that information is missing.
                                url = job.ExtendJobTarget?.OnlineServiceInfo?.BaseAddressAbsoluteUri;
                                break;
                        }
                        
                        break;
                }
            }
            return url;
        }

        /// <summary>
        /// Relies on enum declaration order: YandexDisk and every OnlineTarget declared after it
        /// count as WebDAV services, and every earlier value does not.
        /// </summary>
        public static bool IsWebDavService(this OnlineTarget onlineTarget)
        {
            return onlineTarget >= OnlineTarget.YandexDisk;
        }

        /// <summary>
        /// Localized type name for lists. A backup reads as online copy, local copy or local
        /// snapshot. A sync job reads as the sync subject plus its direction. Other job types give
        /// empty text.
        /// </summary>
        public static string GetDisplayedJobType(this Job job)
        {
            string type = string.Empty;

            switch (job.Type)
            {
                case JobType.Backup:
                    {
                        BackupJob bkjob = job as BackupJob;
                        if (!bkjob.IsNull())
                        {
                            // The cloud check comes first, so a cloud job reads as "online copy"
                            // even when the copy flag is also set.
                            if (bkjob.JobTarget == JobTarget.Cloud)
                            {
                                type = ResourceProvider.LoadString("IDS_BACKUP_ONLINE_COPY");
                            }
                            else if (bkjob.ExtendJobTarget.IsCopyBackup)
                            {
                                type = ResourceProvider.LoadString("IDS_BACKUP_LOCAL_COPY");
                            }
                            else
                            {
                                type = ResourceProvider.LoadString("IDS_BACKUP_LOCAL_SNAPSHOT");
                            }
                        }
                    }
                    break;
                case JobType.Sync:
                    {
                        SyncJob syncjob = job as SyncJob;
                        type = ResourceProvider.LoadString("IDS_BACKUP_SYNC_SUBJECT");
                        if (!syncjob.IsNull())
                        {
                            type += " - ";
                            switch (syncjob.SyncOption.SyncType)
                            {

                                case SyncType.Oto_Synchronize:
                                    type += ResourceProvider.LoadString("IDS_SYNC_OTO_TYPE");
                                    break;
                                case SyncType.LeftToRight_Mirror:
                                    type += ResourceProvider.LoadString("IDS_SYNC_LTOR_TYPE");
                                    break;
                                case SyncType.RightToLeft_Mirror:
                                    type += ResourceProvider.LoadString("IDS_SYNC_RTOL_TYPE");
                                    break;
                                default:
                                    // An unrecognized sync type resets the text to the bare
                                    // subject, which drops the " - " separator added above.
                                    type = ResourceProvider.LoadString("IDS_BACKUP_SYNC_SUBJECT");
                                    break;
                            }
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            return type;
        }

        /// <summary>
        /// Address or folder to open for a job's target. A cloud backup gives its web address, and
        /// a copy backup gives its per-job folder. Snapshot backups, sync jobs and other types give
        /// an empty string.
        /// </summary>
        public static string GetTargetFolderPath(this Job job)
        {
            string targetPath = string.Empty;

            switch (job.Type)
            {
                case JobType.Backup:
                    {
                        var bkJob = job as BackupJob;
                        if (!bkJob.IsNull())
                        {
                            if (bkJob.JobTarget == JobTarget.Cloud)
                            {
                                targetPath = bkJob.GetOnlineUrlString();
                            }
                            else if (bkJob.ExtendJobTarget.IsCopyBackup) 
                            {
                                // A copy backup keeps its files in a subfolder named after the job
                                // ID under the target path. For example, target D:\Backups with ID
                                // abc gives D:\Backups\abc.
                                targetPath = Path.Combine(bkJob.TargetPath, bkJob.JobID);
                            }
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            return targetPath;
        }
    }
}
