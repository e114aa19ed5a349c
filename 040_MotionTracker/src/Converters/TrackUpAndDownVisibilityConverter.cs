/*
 * Decides whether an up or down control on a track is shown. It climbs from the bound element to
 * the ancestor named TrackMoveGrid and takes that grid's TrackViewModel. It then compares the
 * model's index with the ends of the bound track list. The converter parameter "0" selects the
 * first-track check and "1" the last-track check, and any lookup failure or exception hides the
 * control.
 */
using MotionTracker.EditingUI;
using SelleVan.Common;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
namespace MotionTracker.Converters
{
    public class TrackUpAndDownVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                ObservableCollection<TreeViewItemViewModel> tracklist = (ObservableCollection<TreeViewItemViewModel>)values[0];
                FrameworkElement trackGrid = (FrameworkElement)values[1];

                Grid trackMoveGrid = FrameworkElementExtension.FindParentFromName("TrackMoveGrid", trackGrid) as Grid;
                // Hidden, unlike Collapsed, keeps the element's layout space reserved, so the
                // header does not shift when the control disappears.
                if (trackMoveGrid == null) { return Visibility.Hidden; }
                TrackViewModel trackViewModel = trackMoveGrid.DataContext as TrackViewModel;

                if (null == trackViewModel) { return Visibility.Hidden; }

                //track index
                int index = trackViewModel.GetTrackIndex();

                // With parameter "0" the first track (index 0) hides the control. With "1" and a
                // list of 5 items, index 4 is the last track and is hidden as well.
                if ((string)parameter == "0" && index == 0)
                {
                    return Visibility.Hidden;
                }
                else if ((string)parameter == "1" && index == tracklist.Count - 1)
                {
                    return Visibility.Hidden;
                }

                // Any other parameter value, or an index between the two ends, leaves the control
                // visible.
                return Visibility.Visible;
            }
            catch { return Visibility.Hidden; }
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("TimelineScrollViewerWidthConverter only support OneWay Binding");
        }
    }
}
