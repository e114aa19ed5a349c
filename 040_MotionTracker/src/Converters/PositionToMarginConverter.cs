/*
 * Turns a normalized position inside a container into a top-left margin that centers a fixed
 * 24-unit marker on that point. The four bound values are width, height, x and y as doubles. Any
 * failure, such as a short array or a value that is not a double, gives a zero margin.
 */
using MotionTracker.Properties;
using System;
using System.Windows;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class PositionToMarginConverter : IMultiValueConverter
    {

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                double width = (double)values[0];
                double height = (double)values[1];
                double positionX = (double)values[2];
                double positionY = (double)values[3];

                double pythHeight = 24;

                double uiWidth = width;
                double uiHeight = height;

                // Positions are fractions of the size: x of 0.5 on a width of 200 gives 100, so
                // the left margin is 100 - 12 = 88.
                double uiPositionX = positionX * uiWidth;
                double uiPositionY = positionY * uiHeight;

                Thickness thickness = new Thickness(uiPositionX - pythHeight / 2, uiPositionY - pythHeight / 2, 0, 0);

                return thickness;

            }
            catch (Exception)
            {
            }
            return new Thickness(0);
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("PositionToMarginConverter only support OneWay Binding");
        }
    }
}
