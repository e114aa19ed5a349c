/*
 * Adds an offset from the ConverterParameter, weighted by naturalScale and by the third bound
 * value, to the scaled line length: naturalScale × lineLength + offset × naturalScale × rotation.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class LineYPointConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double naturalScale = (double)values[0];
                double lineLength = (double)values[1];
                double rotation = (double)values[2];
                double offset = double.Parse(param.ToString(), System.Globalization.CultureInfo.InvariantCulture);

                // Scale 2, length 50, rotation 0.5 and parameter "10" give 100 + 10 = 110. With
                // rotation 0 the offset drops out, leaving 100.
                return naturalScale * lineLength + offset * naturalScale*rotation;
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
