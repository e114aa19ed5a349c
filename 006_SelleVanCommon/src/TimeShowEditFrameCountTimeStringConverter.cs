/*
 * Formats a frame count and frame rate as hours, minutes, seconds and leftover frames.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace SelleVan.Common
{
    public class TimeShowEditFrameCountTimeStringConverter : IMultiValueConverter
    {
        public object Convert(object[] values,
                              Type targetType,
                              object parameter,
                              System.Globalization.CultureInfo culture)
        {
            if (values[0] == DependencyProperty.UnsetValue ||
                values[1] == DependencyProperty.UnsetValue)
                return null;
            var framecount = (long)values[0];
            double fps = (double)values[1];
            // Example: 3730 frames at 25 fps give 149 whole seconds and 5 leftover frames, so 0 h,
            // 2 m, 29 s, shown as "00:02:29:05".
            uint totalseconds = (uint)(framecount / fps);
            uint totalframecount = (uint)(framecount - (totalseconds * fps));

            int s = (int)(totalseconds % 60);
            int m = (int)((totalseconds / 60) % 60);
            int h = (int)(totalseconds / 3600);
          
            return String.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}", h, m, s, totalframecount);            
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
