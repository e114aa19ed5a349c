/*
 * Adds a horizontal shift of parameter × horizonRadius × naturalScale to the scaled radius minus
 * half the offset. The multiplier comes from the ConverterParameter.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace MotionTracker.Converters
{
    public class EllipseFourCenterOffsetConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double naturalScale = (double)values[0];
                double radius = (double)values[1];
                double offsetValue = (double)values[2];
                double horizonRadius = (double)values[3];

                // The parameter is parsed with the invariant culture, so "-0.5" reads the same
                // under any locale. A null or non-numeric parameter throws and is caught below.
                double horizonOffset = double.Parse(param.ToString(), System.Globalization.CultureInfo.InvariantCulture);

                // Scale 2, radius 30, offset 8, horizonRadius 20 and parameter -1 give 60 − 4 − 40
                // = 16.
                return naturalScale * radius - offsetValue / 2.0 + horizonOffset * horizonRadius*naturalScale;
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
