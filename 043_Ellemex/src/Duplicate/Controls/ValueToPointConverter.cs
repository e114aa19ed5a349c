/*
 * Maps a percentage to a point on a circle of radius 80 centred at (80, 80), measured clockwise
 * from the top.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ellemex.Duplicate.Controls
{
    public class ValueToPointConverter : IValueConverter
    {
        /// <summary>
        /// These are reassigned on every Convert call before use, so no value carries over between
        /// calls.
        /// </summary>
        Point centerPoint;
        double radius;

        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double)
            {
                double val = (double)value;

                radius = 80;
                centerPoint = new Point(radius, radius);

                // Scales 0 to 100 onto 0 to 360 degrees; values outside that range simply wrap
                // further around the circle.
                double angel = val / 100 * 360;

                // Only a double value is accepted; anything else, including null, throws
                // ArgumentException.
                return GetPointByAngel(centerPoint, radius, angel);
            }
            else
                throw new ArgumentException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Sine gives the horizontal offset and cosine is subtracted from the centre's Y, so 0
        /// degrees is the top. Worked values with r = 80: 0 gives (80, 0); 90 gives (160, 80); 180
        /// gives (80, 160).
        /// </summary>
        private Point GetPointByAngel(Point CenterPoint, double r, double angel)
        {
            return new Point()
            {
                    X = Math.Sin(angel * Math.PI / 180) * r + CenterPoint.X,
                    Y = CenterPoint.Y - (Math.Cos(angel * Math.PI / 180) * r),
            };
        }

    }
}
