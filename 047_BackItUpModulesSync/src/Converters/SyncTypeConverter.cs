/*
 * Binds a SyncType value to a bool, for example a checked state, by comparing it with the integer
 * given as the converter parameter. ConvertBack turns that parameter back into a SyncType. In both
 * directions, a parameter that does not parse as an int counts as 0.
 */
using System;
using System.Windows.Data;
using BIUCore.Models;

namespace BackItUp.Modules.Sync.Converters
{
    public class SyncTypeConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Missing value or parameter means no match. Otherwise "1" as parameter is true only
            // for a value whose numeric form is 1.
            if (value == null || parameter == null)
                return false;

            int param = 0;
            int.TryParse(parameter.ToString(), out param);

            return (SyncType)value == (SyncType)param;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An unchecked value writes nothing; otherwise the parameter alone chooses the result.
            if (value is bool && !(bool)value)
                return Binding.DoNothing;

            // With no parameter the result falls back to StoramgeDevice.
            if (parameter == null)
                return SyncType.StoramgeDevice;

            int param = 0;
            int.TryParse(parameter.ToString(), out param);

            return (SyncType)param;
        }

        #endregion
    }
}
