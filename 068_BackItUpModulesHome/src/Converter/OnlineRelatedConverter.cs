/*
 * Decides whether online-related UI is shown for a job row. Only the "Visibility" parameter is
 * handled. It returns Visible when the value is a UIJobItem whose inner job is a BackupJob
 * targeting Target_WeOnline, and Collapsed otherwise. Any other parameter gives null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using BackItUp.Infrastructure.Models;
using BIUCore.Models;

namespace BackItUp.Modules.Home.Converter
{
    public class OnlineRelatedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object retVal = null;

            if (parameter.ToString() == "Visibility")
            {
                retVal = GetVisibility(value);
            }
            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private Visibility GetVisibility(object value)
        {
            // Collapsed is the default, returned for null, unset or any non-matching value.
            Visibility visibe = Visibility.Collapsed;
            if (value == null)
            {
                return visibe;
            }

            if (value == DependencyProperty.UnsetValue)
            {
                return visibe;
            }

            try
            {
                // A non-UIJobItem value makes item null; the resulting exception is caught and
                // Collapsed is returned.
                UIJobItem item = value as UIJobItem;
                BackupJob job = item.InnerJobUtility as BackupJob;
                if (job != null && (job as BackupJob).JobTarget == JobTarget.Target_WeOnline)
                {
                    visibe = Visibility.Visible;
                }
            }
            catch { }

            return visibe;
        }
    }
}
