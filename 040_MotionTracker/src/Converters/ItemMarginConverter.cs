/*
 * Turns a preview-space position and an item rectangle into a Margin on the outer canvas. It
 * scales the offsets and relative position by outer size / preview size, then adds the rectangle's
 * centre scaled by the outer size. It expects nine values: preview size, outer size, left and top
 * offsets, position X and Y, and a NEEPro.TLRect.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class ItemMarginConverter:IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double previewWidth = (double)values[0];
                double previewHeight = (double)values[1];

                double outerCanvasWidth = (double)values[2];
                double outerCanvasHeight = (double)values[3];

                double leftOffset = (double)values[4];
                double topOffset = (double)values[5];

                double positionX = (double)values[6];
                double positionY = (double)values[7];

                double ratioX = outerCanvasWidth / previewWidth;
                double ratioY = outerCanvasHeight / previewHeight;

                leftOffset = ratioX * (leftOffset + positionX * previewWidth);
                topOffset = ratioY * (topOffset + positionY * previewHeight);

                NEEPro.TLRect itemRect = (NEEPro.TLRect)values[8];

                // Preview 400×300, outer 800×600, left 10, position X 0.5, rect x 0.1 and width
                // 0.2 give 2 × (10 + 200) + 0.2 × 800 = 580. A wrong type in any slot returns
                // null.
                leftOffset += (itemRect.x + itemRect.width / 2.0) * outerCanvasWidth;
                topOffset += (itemRect.y + itemRect.height / 2.0) * outerCanvasHeight;

                Thickness margin = new System.Windows.Thickness(leftOffset, topOffset, 0, 0);
                return margin;
            }
            catch { }
            return null;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
