/*
 * Computes naturalScale × (lineLength + offset), like the ellipse end-point converter, but the
 * offset is fixed for each binding through the ConverterParameter instead of being bound.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace MotionTracker.Converters
{
    public class LineLinePointConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double naturalScale = (double)values[0];
                double lineLength = (double)values[1];

                // Invariant-culture parsing keeps "2.5" stable across locales. Scale 2, length 50
                // and parameter "-5" give 100 − 10 = 90; a missing parameter yields UnsetValue.
                double offset = double.Parse(param.ToString(), System.Globalization.CultureInfo.InvariantCulture);

                return naturalScale * lineLength + offset * naturalScale;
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
