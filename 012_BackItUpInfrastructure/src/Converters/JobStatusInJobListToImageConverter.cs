/*
 * Maps an ErrorCode from the job list to a status icon loaded from resources. JobSuccessful gets
 * IMG_JobApply, JobInstall gets IMG_JobAutoBackup, and every other code gets IMG_JobCancel. A null
 * value returns null, so no image is shown.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using BIUCore.Error;
using BIUCore.Models;
using Utilities.Common;

namespace BackItUp.Infrastructure.Converters
{
    public class JobStatusInJobListToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            ImageSource image = null;
            // Any code not listed, including unnamed numeric values, takes the default branch.
            switch (((ErrorCode)value))
            {
                case ErrorCode.JobSuccessful:
                    image = (ImageSource)ResourceProvider.LoadResource("IMG_JobApply");
                    break;
                case ErrorCode.JobInstall:
                    image = (ImageSource)ResourceProvider.LoadResource("IMG_JobAutoBackup");
                    break;
                default:
                    image = (ImageSource)ResourceProvider.LoadResource("IMG_JobCancel");
                    break;
            }
            return image;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
