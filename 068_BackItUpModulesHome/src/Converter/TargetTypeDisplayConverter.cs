/*
 * Maps a BackupJob's target kind to an icon for the home list. Only the "Image" parameter produces
 * a value; any other parameter, or a value that is not a BackupJob, yields null. Targets without
 * their own case get the missing-target image.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;
using BIUCore.Models;
using Utilities.Common;

namespace BackItUp.Modules.Home.Converter
{
    public class TargetTypeDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            BackupJob job = value as BackupJob;
            object retVal = null;
            // Calling ToString on the parameter means a null parameter throws here rather than
            // returning null.
            if (parameter.ToString() == "Image")
            {
                retVal = GetImage(job);
            }
            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private ImageSource GetImage(BackupJob job)
        {
            ImageSource retval = null;
            // The "as" cast above turns a non-BackupJob value into null, which ends here with no
            // image.
            if (job == null)
            {
                return null;
            }

                    switch (job.JobTarget)
                    {
                        case JobTarget.Target_Harddisk:          
                            retval = ResourceProvider.LoadImageSource("IMG_HardDiskUnChecked");
                            break;
                        case JobTarget.Target_Network:
                            retval = ResourceProvider.LoadImageSource("IMG_networkUnChecked");
                            break;
                        case JobTarget.Target_WeOnline:
                            retval = ResourceProvider.LoadImageSource("IMG_CloudUnChecked");
                          break;
                        case JobTarget.Target_Disc:
                            retval = ResourceProvider.LoadImageSource("IMG_DiscUnChecked");
                            break;
                        case JobTarget.Target_ExternalHardDisk:
                            retval = ResourceProvider.LoadImageSource("IMG_ExternalDiskUnChecked");
                            break;
                        // Any target kind not listed above falls back to the missing-target image.
                        default:
                            retval = ResourceProvider.LoadImageSource("IMG_HomeLevel_TargetMissing");
                            break;
                    }
        
                return retval;
        }
    }
}
