/*
 * Picks one of four resize cursors from an integer angle, which an integer ConverterParameter can
 * shift. The angle is folded into 0..359, shifted and split into eight 45-degree sectors; opposite
 * sectors share the same cursor.
 */
using System;
using System.Windows.Data;
using SelleVan.Common;

namespace MotionTracker.Converters
{
    public class ResizeThumbCursorConverter : IValueConverter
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
                    if (parameter != null && int.TryParse(parameter.ToString(), out offset))
                    {
                        angle += offset;
                    }

                    // The double modulo keeps negative angles in range: -90 becomes 270, and 450
                    // becomes 90.
                    angle = (angle % 360 + 360) % 360;

                    // Adding 22.5 + 5 = 27.5 makes sector 0 cover 332.5 up to 17.5 degrees. An
                    // angle of 0 gives 27.5 / 45 → 0 (SizeNS), 20 gives 47.5 / 45 → 1 (SizeNESW),
                    // and 90 gives 117.5 / 45 → 2 (SizeWE).
                    switch (System.Convert.ToInt32(Math.Floor((angle + 22.5+5) % 360 / 45)))
                    {
                        case 0:
                        case 4:
                            return CursorHelper.SizeNS;
                        case 1:
                        case 5:
                            return CursorHelper.SizeNESW;
                        case 2:
                        case 6:
                            return CursorHelper.SizeWE;
                        case 3:
                        case 7:
                            return CursorHelper.SizeNWSE;
                        default:
                            break;
                    }
                }
                catch { }
            }

            // A null value, or a value that is not a boxed int, ends here as null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
