/*
 * Chooses a rotation cursor from an integer angle, which an integer ConverterParameter can shift.
 * Unlike the resize converter, each of the eight 45-degree sectors gets its own cursor, named in
 * order Top, RightTop, Right, RightBottom, Bottom, LeftBottom, Left and LeftTop.
 */
using System;
using System.Windows.Data;
using System.Windows.Input;
using NEEPro;
using SelleVan.Common;

namespace MotionTracker.Converters
{
    public class RotateThumbCursorConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                try
                {
                    int angle = (int)value;

                    int offset;
                    // A parameter that is not an integer, such as "45.5", is ignored rather than
                    // causing a failure.
                    if (parameter != null && int.TryParse(parameter.ToString(), out offset))
                    {
                        angle += offset;
                    }

                    // This folds any int into 0..359, so -45 becomes 315 and 405 becomes 45.
                    angle = (angle % 360 + 360) % 360;
                    Cursor cursor = null;
                    // Sector k covers 45k − 27.5 up to 45k + 17.5 degrees. So 315 gives 342.5 / 45
                    // → 7 (RotationLeftTop), 340 gives 367.5 % 360 = 7.5 → 0 (RotationTop), and
                    // 100 gives 127.5 / 45 → 2 (RotationRight).
                    switch (System.Convert.ToInt32(Math.Floor((angle + 22.5+5) % 360 / 45)))
                    {
                        case 0:
                            cursor = CursorHelper.RotationTop;
                            break;
                        case 1:
                            cursor = CursorHelper.RotationRightTop;
                            break;
                        case 2:
                            cursor = CursorHelper.RotationRight;
                            break;
                        case 3:
                            cursor = CursorHelper.RotationRightBottom;
                            break;
                        case 4:
                            cursor = CursorHelper.RotationBottom;
                            break;
                        case 5:
                            cursor = CursorHelper.RotationLeftBottom;
                            break;
                        case 6:
                            cursor = CursorHelper.RotationLeft;
                            break;
                        case 7:
                            cursor = CursorHelper.RotationLeftTop;
                            break;
                        default:
                            break;
                    }

                    return cursor;
                }
                catch { }
            }

            // A null value returns null directly. A value that is not a boxed int throws on
            // unboxing, is caught, and also ends here.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
