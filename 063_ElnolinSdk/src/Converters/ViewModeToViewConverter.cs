/*
 * Returns the view that Locator.Instance.Views holds under the bound value used as a string key. A
 * non-null value that is not a string throws InvalidCastException at the cast.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Elnolin.Sdk.Converters
{
    public class ViewModeToViewConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var locator = Locator.Instance;
            return locator.Views[(string)value];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
