/*
 * Packs two bound doubles into a WPF Point, with values[0] as X and values[1] as Y, for bindings
 * that need a single Point.
 */
using System;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class CenterPointConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double x = (double)values[0];
                double y = (double)values[1];
                System.Windows.Point point = new System.Windows.Point(x, y);
                return point;
            }
            catch { }
            // An unboxing failure, such as an unset binding value, or fewer than two values yields
            // the origin instead of an error.
            return new System.Windows.Point(0, 0);
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
