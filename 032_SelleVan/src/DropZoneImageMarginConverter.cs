/*
 * Multi-value converter that centres a child element inside its parent. It returns a left and top
 * margin from four bound values: parent width, parent height, child width and child height. A zero
 * margin is returned when any value is unset, when the child is larger than the parent in either
 * direction, or when reading the values throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace SelleVan
{
	// This class calculate the margin of the bitmap according to the ActualWidth and ActualHeight of bitmap. 
    public class DropZoneImageMarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Every value is checked before indexing. Fewer than four values throw inside the
                // try, and the catch then yields a zero margin.
                for (int i = 0; i < values.Length; ++i)
                {
                    if (values[i] == DependencyProperty.UnsetValue)
                    {
                        return new Thickness(0, 0, 0, 0);
                    }
                }

                double parentWidth = System.Convert.ToDouble(values[0]);
                double parentHeight = System.Convert.ToDouble(values[1]);
                double childWidth = System.Convert.ToDouble(values[2]);
                double childHeight = System.Convert.ToDouble(values[3]);

                if (parentWidth < childWidth || parentHeight < childHeight)
                {
                    return new Thickness(0, 0, 0, 0);
                }

                // Each offset is half the spare space, truncated to a whole number. For example, a
                // 200×100 parent with a 51×40 child gives (74, 30), because 149/2 = 74.5 becomes
                // 74.
                return new Thickness((int)((parentWidth - childWidth) / 2), (int)((parentHeight - childHeight) / 2), 0, 0);
            }

            catch
            {
            }

            return new Thickness(0, 0, 0, 0);

        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
