/*
 * Builds the header content for the visible or unmuted state of a track, as a new Control styled
 * from a resource looked up on the header element. The first value must be a defined TrackType and
 * the second a FrameworkElement to search from. MainVideo, Overlay, OverlayVideo and Voice use
 * ItemsVisibleContentStyle, and Music uses ItemsVoiceContentStyle. Every other case, including a
 * missing style or a thrown exception, yields UnsetValue.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using SelleVan.Editing;
using System.Globalization;

namespace MotionTracker.Converters
{
    public class TrackHeaderVisibleContentConverter : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The defined-value check runs first, so an out-of-range number never reaches the
                // switch and goes straight to UnsetValue.
                if (Enum.IsDefined(typeof(TrackType), values[0]))
                {
                    FrameworkElement trackHeader = values[1] as FrameworkElement;
                    if (null != trackHeader)
                    {
                        Style contentTemplate = null;
                        switch ((TrackType)values[0])
                        {
                            case TrackType.MainVideo:
                            case TrackType.Overlay:
                            case TrackType.OverlayVideo:
                            case TrackType.Voice:
                                // A missing key makes TryFindResource return null instead of
                                // throwing, which leads to UnsetValue below.
                                contentTemplate = trackHeader.TryFindResource("ItemsVisibleContentStyle") as Style;
                                break;
                            case TrackType.Music:
                                contentTemplate = trackHeader.TryFindResource("ItemsVoiceContentStyle") as Style;
                                break;
                        }

                        if (null != contentTemplate)
                        {
                            // Each call returns a fresh Control, because one WPF element cannot be
                            // the child of two headers at once.
                            return new Control() { Style = contentTemplate };
                        }
                    }
                }
            }
            catch { }
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, System.Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("TimelineScrollViewerWidthConverter only support OneWay Binding");
        }
    }
}
