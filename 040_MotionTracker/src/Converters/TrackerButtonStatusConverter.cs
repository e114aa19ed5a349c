/*
 * Decides whether a tracker button is enabled from six bindings: a tree-item collection, the
 * TrackerShape, VOS and motion-clip flags, a track collection and the current TrackingType. It
 * returns true only when every check passes, and false on the first failing check or on any cast
 * error.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using MotionTracker.EditingUI;
using SelleVan.Common;

namespace MotionTracker.Converters
{
    public class TrackerButtonStatusConverter : IMultiValueConverter
    {
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("TimelineScrollViewerWidthConverter only support OneWay Binding");
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var type = (TrackingType)values[5];
                // While a tracking type is active, the button stays enabled only if its parameter
                // equals that TrackingType. object.Equals compares the boxed enum, so a parameter
                // of another type never matches.
                if (type != TrackingType.None && !object.Equals(values[5], parameter))
                {
                    return false;
                }

                if (((System.Collections.ObjectModel.ObservableCollection<TreeViewItemViewModel>)values[0]).Count == 0)
                {
                    return false;
                }
                if (((System.Collections.ObjectModel.ObservableCollection<TrackViewModel>)values[4]).Count != 1)
                {
                    return false;
                }
                if ((TrackerShape)values[1] == TrackerShape.none)
                {
                    return false;
                }
                var isVos = (bool)values[2];
                var isMotionClip = (bool)values[3];
                if (isVos && isMotionClip)
                {
                    return false;
                }
                // Outside motion-clip mode, the button is enabled only while a tracking type is
                // active.
                if (!isMotionClip && type == TrackingType.None)
                {
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
