/*
 * Places a bar by turning currentValue / maximum into a fraction of trackWidth, which it returns
 * as the left margin with a fixed right margin of 6.5.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class SliderBarMarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double currentValue = (double)values[0];
                double maximum = (double)values[1];
                double trackWidth = (double)values[2];

                // A zero maximum gives an offset of 0 instead of NaN or infinity. A value of 25
                // out of 100 on a 200-wide track gives 50.
                double leftOffset = maximum == 0 ? 0 : currentValue / maximum * trackWidth;
                return new Thickness(leftOffset, 0, 6.5, 0);
            }
            catch
            { }
            // A failed cast gives an all-zero margin.
            return new Thickness(0, 0, 0, 0);
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
