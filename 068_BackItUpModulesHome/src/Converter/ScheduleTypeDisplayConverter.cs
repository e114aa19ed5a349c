/*
 * Turns a BackupJob's schedule into display content, with the parameter choosing the form.
 * "Description" gives a sentence, such as manual-only, next run time or automatic backup. "Image"
 * gives a schedule icon. Any other parameter, including null, gives a short schedule name. A value
 * that is not a BackupJob yields null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Utilities.Common;
using BIUCore.Models;

namespace BackItUp.Modules.Home.Converter
{
    public class ScheduleTypeDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            BackupJob job = value as BackupJob;
            if (job == null)
            {
                return null;
            }
            
            string strParam = parameter as string;
            if (string.IsNullOrEmpty(strParam))
            {
                // A null parameter is normalized to an empty string, so it falls through to the
                // short-name branch.
                strParam = string.Empty;
            }

           object ret = null;
           //Description
            if (strParam == "Description")
           {
               switch (job.JobScheduleOption.ScheduleType)
               {
                   case JobScheduleType.None:
                       ret = ResourceProvider.LoadString("IDS_YOU_CAN_ONLY_MANUALLY");
                       break;
                   case JobScheduleType.Daily:   // Daily job
                   case JobScheduleType.Weekly:   // Weekly job
                   case JobScheduleType.Monthly:       // Monthly job
                       // If the next run time converts to an empty string, ret stays null and
                       // nothing is shown.
                       string nextRunTime = job.NextRunTime.ToString();
                       if (string.IsNullOrEmpty(nextRunTime))
                       {
                           break;
                       }

                       // Example: a weekly job gives the "next run" label, a space, and the
                       // NextRunTime text.
                       ret = ResourceProvider.LoadString("IDS_LIST_VIEW_COLUMN_NEXT_RUN") + " " + nextRunTime;
                       break;
                   case JobScheduleType.Continously:        
                       ret = ResourceProvider.LoadString("IDS_AUTOMATICALLY_BACKUP");
                       break;
                   // Any schedule type not listed, such as WhenDeviceConnect, falls back to the
                   // manual-only sentence here.
                   default:       
                       ret = ResourceProvider.LoadString("IDS_YOU_CAN_ONLY_MANUALLY");
                       break;
               }

           }     //Image below
           else if (strParam == "Image")
           {

               switch (job.JobScheduleOption.ScheduleType)
               {
                   case JobScheduleType.None:
                       ret = ResourceProvider.LoadImageSource("IMG_Manually_Home");
                       break;
                   case JobScheduleType.Daily:   // Daily job
                       ret = ResourceProvider.LoadImageSource("IMG_Daily_Home");
                       break;
                   case JobScheduleType.Weekly:   // Weekly job
                       ret = ResourceProvider.LoadImageSource("IMG_Weekly_Home");
                       break;
                   case JobScheduleType.Monthly:       // Monthly job
                       ret = ResourceProvider.LoadImageSource("IMG_Monthly_Home");
                       break;
                   case JobScheduleType.Continously:        
                       ret = ResourceProvider.LoadImageSource("IMG_Continous_Home");
                       break;
                   // Only the image form has a distinct case for WhenDeviceConnect; both text
                   // forms show it as manual.
                   case JobScheduleType.WhenDeviceConnect:
                       ret = ResourceProvider.LoadImageSource("IMG_USB_Home");
                       break;
                   default:         
                       ret = ResourceProvider.LoadImageSource("IMG_Manually_Home");
                       break;

               }

           }
           else
           {

               switch (job.JobScheduleOption.ScheduleType)
               {
                   case JobScheduleType.None:
                       ret = ResourceProvider.LoadString("IDS_MANUALLY");
                       break;
                   case JobScheduleType.Daily:   // Daily job
                       ret = ResourceProvider.LoadString("IDS_JOB_TYPE_DAILY");
                       break;
                   case JobScheduleType.Weekly:   // Weekly job
                       ret = ResourceProvider.LoadString("IDS_JOB_TYPE_WEEKLY");
                       break;
                   case JobScheduleType.Monthly:       // Monthly job
                       ret = ResourceProvider.LoadString("IDS_JOB_TYPE_MONTHLY");
                       break;
                   case JobScheduleType.Continously:        
                       ret = ResourceProvider.LoadString("IDS_CONTINOUS");
                       break;
                   // Unlisted schedule types, WhenDeviceConnect included, show the manual name.
                   default:          
                       ret = ResourceProvider.LoadString("IDS_MANUALLY");
                       break;

               }               
           }

            return ret;
        }
         
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
