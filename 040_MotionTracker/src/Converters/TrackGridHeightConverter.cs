/*
 * Maps a track height setting to a pixel-sized GridLength for a grid row. ExtraSmall, Small and
 * Large use fixed heights of 20, 60 and 80, and Custom uses the second bound double. Any other
 * TrackHeight value, or a failed cast of either value, leaves the default of 20.
 */
using System;
using System.Windows;
using System.Windows.Data;
using SelleVan.Editing;
using SelleVan.Common;
using System.Globalization;

namespace MotionTracker.Converters
{
    /// <summary>
    /// convert track type to grid height property
    /// </summary>
    [ValueConversion(typeof(TrackHeight), typeof(GridLength))]
    public class TrackGridHeightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            double height = 20;
            try
            {
                TrackHeight type = (TrackHeight)values[0];
                double trackHeight = (double)values[1];
                switch (type)
                {
                    case TrackHeight.ExtraSmall:
                        height = 20;
                        break;
                    case TrackHeight.Small:
                        height = 60;
                        break;
                    case TrackHeight.Large:
                        height = 80;
                        break;
                    // Custom passes values[1] through unchanged, so the row follows a height set
                    // elsewhere rather than a preset.
                    case TrackHeight.Custom:
                        height = trackHeight;
                        break;
                }
            }
            catch { }
            // The single-argument GridLength constructor makes an absolute pixel length, not star
            // or auto sizing.
            return new GridLength(height);
        }

        public object[] ConvertBack(object value, System.Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("TrackHeightConverter only support OneWay Binding");
        }
    }
}
