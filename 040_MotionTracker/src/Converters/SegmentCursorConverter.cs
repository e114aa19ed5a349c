/*
 * Picks the mouse cursor for a track segment from two bound values, the current area action and a
 * flag. When the flag is true the arrow is returned whatever the action is. Otherwise AddArea and
 * RemoveArea map to cursors from CursorHelper, and None or any unlisted action keeps the arrow.
 */
using System;
using System.Windows.Data;
using SelleVan.Common;
using MotionTracker.EditingUI;
using System.Windows.Input;
using System.Globalization;

namespace MotionTracker.Converters
{
    /// <summary>
    /// TrackSegment cursor show converter.
    /// </summary>
    /// <Inherits>
    /// <>IMultiValueConverter</>
    /// </Inherits>

    public class SegmentCursorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            Cursor defaultCursor = Cursors.Arrow;
            // A short values array or a failed cast is swallowed by the empty catch, and the arrow
            // set here is returned.
            try
            {
                //roll segment
                if ((bool)values[1])
                    return defaultCursor;

                switch ((TrackAreaAction)values[0])
                {
                    case TrackAreaAction.AddArea:
                        defaultCursor = CursorHelper.AddCursor;
                        break;
                    case TrackAreaAction.RemoveArea:
                        defaultCursor = CursorHelper.RemoveCursor;
                        break;
                    case TrackAreaAction.None:
                        break;
                }
            }
            catch { }
            return defaultCursor;
        }

        public object[] ConvertBack(object value, System.Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("SegmentCursorConverter only support OneWay Binding");
        }
    }
}
