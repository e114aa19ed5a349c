/*
 * A value converter that returns the four-way SizeAll cursor whatever value, target type or
 * parameter is bound. Only the forward direction works; ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using Cursors = System.Windows.Input.Cursors;
using Point = System.Windows.Point;

namespace MotionTracker.Controls
{
    public class RotateToCursorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var mousePosition = Control.MousePosition;
            Point mouseInScreen = new Point(mousePosition.X, mousePosition.Y);
            return Cursors.SizeAll;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
