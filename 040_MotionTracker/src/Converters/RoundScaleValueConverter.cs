/*
 * Multiplies an original size by a scale and returns the unrounded product; for example, 7 × 1.5 =
 * 10.5.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class RoundScaleValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double originalSize = (double)values[0];
                double scale = (double)values[1];

                double val = originalSize * scale;

                return val;
            }
            catch
            { }
            // A failed cast or a missing value returns UnsetValue, so the binding falls back
            // instead of showing a number.
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
