/*
 * Chooses the animated status image key for a job row from the Job in the second bound value. It
 * groups UI states into running, pending, syncing and deactivated animations. Unlisted states, a
 * wrong value count or a failure reading the job all fall back to the up-to-date animation, and
 * failures are logged as errors.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BackItUp.NLogger;
using BIUCore.Models;
using Utilities.Common;

namespace BackItUp.Infrastructure.Converters
{
    //負責執行中的動畫狀態反映
    public class JobToAnimationInListConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The up-to-date key serves both as the fallback and as the result for states the
            // switch doesn't list.
            string retValue = ResourceProvider.LoadString("IMG_Gif_JobStatus_UpdateToDate");
            try
            {
                // Three values are required, although only values[1] is read.
                if (values.Length != 3)
                { 
                    return retValue; 
                }

                // If values[1] isn't a Job, the as-cast yields null and the property access
                // throws. The catch logs the exception and the default key is returned.
                UIJobState jobStatus =(values[1] as Job).JobStatus.UIState;
                switch (jobStatus)
                {
                    //正在執行中
                    case UIJobState.Preparing:
                    case UIJobState.Executing:
                    case UIJobState.Paused:
                    case UIJobState.Resume:
                    case UIJobState.ThrottleOn:
                        retValue = ResourceProvider.LoadString("IMG_Gif_JobStatus_BackingUp");
                        break;


                    case UIJobState.SchedulePending:
                    case UIJobState.ResumePending:
                    case UIJobState.CDBurningPending:
                    case UIJobState.QueuedPending:
                        retValue = ResourceProvider.LoadString("IMG_Gif_JobStatus_Pending");
                        break;

                    case UIJobState.SyncToUpdate:
                    case UIJobState.SyncToDownload:
                        retValue = ResourceProvider.LoadString("IMG_Gif_JobStatus_UpdateToDate");
                        break;

                    case UIJobState.Deactivated:
                        retValue = ResourceProvider.LoadString("IMG_Gif_JobStatus_Deactivate");
                        break;
                }

            }
            catch (Exception exc)
            {
                LogHelper.UILogger.Error("JobToAnimationInListConverter Exception", exc);
            }
            return retValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
