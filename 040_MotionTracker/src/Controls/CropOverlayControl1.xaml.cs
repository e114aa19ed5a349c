/*
 * Computes the margin that centres a box of a given aspect ratio inside an area of a given width
 * and height, so an overlay can cover only the part outside that box. The four bound values must
 * arrive as width, height, ratio (all double) and rotation (int), in that order. Any other shape
 * of input, a zero in any of them, or an exception returns a zero margin.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace MotionTracker.Controls
{
    public class CropOverlayPlacementConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
            //0:width,1:height,2:ratio,3:rotation
                if (values != null && values.Length == 4 && values[0] is double && values[1] is double && values[2] is double && values[3] is int)
                {
                    var width = (double)values[0];
                    var height = (double)values[1];
                    var ratio = (double)values[2];
                    var rotation = (int)values[3];
                    if(ratio != 0)
                    {
                        // A quarter turn swaps the box's sides, so the ratio is inverted. For
                        // example, 16/9 becomes 9/16 when rotation is 90 or 270.
                        if (rotation == 90 || rotation == 270)
                            ratio = 1 / ratio;
                    }
                    if (height != 0 && width != 0 && ratio != 0)
                    {
                        var realRatio = width / height;
                        var hStroke = 0.0;
                        var vStroke = 0.0;
                        // An area narrower than the ratio gets bars at top and bottom. Otherwise
                        // it gets bars at left and right. Example: width 400, height 300, ratio
                        // 16/9 gives realRatio 1.33 < 1.78, so hStroke = (300 - 400 / 1.78) / 2 =
                        // (300 - 225) / 2 = 37.5.
                        if (realRatio < ratio)
                        {
                            hStroke = (height - width / ratio) / 2;
                        }
                        else
                        {
                            vStroke = (width - height * ratio) / 2;
                        }
                        // Thickness takes left, top, right, bottom, so vStroke becomes the side
                        // margins and hStroke becomes the top and bottom margins.
                        return new Thickness(vStroke, hStroke, vStroke, hStroke);
                    }

                }
            }
            catch
            {
            }
            return new Thickness(0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only the source-to-target direction is supported; a two-way binding would throw
            // here.
            throw new NotImplementedException();
        }
    }
}
