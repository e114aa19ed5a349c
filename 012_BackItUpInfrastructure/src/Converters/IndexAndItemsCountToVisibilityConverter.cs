/*
 * Decides whether the item at a given index in a list of a given count is shown. It collapses the
 * first item, or the last item when the parameter is IsLastItem.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace BackItUp.Infrastructure.Converters
{
    public class IndexAndItemsCountToVisibilityConverter : IMultiValueConverter
    {

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing index or count stays -1; with both values null the item is shown in either
            // mode. At least two values must be supplied.
            int index = -1;
            int count = -1;
            object visibility = Visibility.Collapsed;
            if (values[0] != null)
            {
                index = System.Convert.ToInt32(values[0]);
            }
            if (values[1] != null)
            {
                count = System.Convert.ToInt32(values[1]);
            }
            if ((string)parameter == "IsLastItem")
            {
                // With 3 items, index 2 is collapsed and indices 0 and 1 are visible.
                visibility = (index == count -1) ? Visibility.Collapsed : Visibility.Visible;
            }
            else
            {
                // Any other parameter, including null, collapses only the item at index 0.
                visibility = (index == 0) ? Visibility.Collapsed : Visibility.Visible;
            }
            return visibility;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
