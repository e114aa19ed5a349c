/*
 * Returns half of the width left over when an inner area takes canvasRatio of previewWidth, which
 * is the space on each side that centres it.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace MotionTracker.Converters
{
    public class InnerCanvasOffsetConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double previewWidth = (double)values[0];
                double canvasRatio = (double)values[1];
                // Width 800 and ratio 0.75 give 800 × 0.25 / 2 = 100. A ratio above 1 makes the
                // offset negative.
                return (previewWidth * (1 - canvasRatio)) / 2.0; ;
            }
            catch
            { }
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
