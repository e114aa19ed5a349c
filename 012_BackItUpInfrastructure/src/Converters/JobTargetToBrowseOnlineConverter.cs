/*
 * Shows a browse-online element only for jobs whose target is JobTarget.Online and collapses it
 * for every other target. Setting IsInverse flips the result, so the same converter can show an
 * element for every target except Online.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using BIUCore.Models;

namespace BackItUp.Infrastructure.Converters
{
    public class JobTargetToBrowseOnlineConverter : IValueConverter
    {
        public bool IsInverse { get; set; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility retValue = Visibility.Collapsed;
            if((JobTarget)value == JobTarget.Online)
            {
                retValue = Visibility.Visible;
            }
            if(IsInverse)
            {
                retValue = (retValue == Visibility.Collapsed) ? Visibility.Visible : Visibility.Collapsed;
            }
            return retValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
