/*
 * Drives the zoom editing panel: it shows a still video frame and places a marker over it at the
 * selected zoom item's mouse position, scaled from video resolution to preview size. Dragging the
 * marker writes the new position back to the item in video coordinates. The constructor takes its
 * DataContext and playback view model from the main window, so that window and both view models
 * must exist before this control is built. Every edit to the selected item sits between
 * StartAction and EndAction so it lands as one undo step. A marker drag runs across three
 * handlers: press, move and release.
 */
using DorleRex.Playback;
using DorleRex.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DorleRex.Timeline.ViewModels;
using DorleRex.Helper;
using System.Linq;

namespace DorleRex.Timeline.View
{
    /// <summary>
    /// ZoomEditControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ZoomEditControl : UserControl
    {
        /// <summary>
        /// Registered so XAML can bind to the playback view model; the constructor fills it from
        /// the main window.
        /// </summary>
        public static readonly DependencyProperty VideoPlaybackViewModelProperty =
            DependencyProperty.Register(nameof(VideoPlaybackViewModel), typeof(VideoPlaybackViewModel), typeof(ZoomEditControl));

        public VideoPlaybackViewModel VideoPlaybackViewModel
        {
            get { return (VideoPlaybackViewModel)GetValue(VideoPlaybackViewModelProperty); }
            set { SetValue(VideoPlaybackViewModelProperty, value); }
        }
        public ZoomEditControl()
        {
            InitializeComponent();
            
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            DataContext = mainWindow.ZoomViewModel;
            VideoPlaybackViewModel = mainWindow.VideoPlaybackViewModel;
            // Rescaling the preview changes the pixel-per-video-unit ratio, so the marker is
            // re-placed on every size change.
            zoomPreviewImage.SizeChanged += ZoomPreviewImage_SizeChanged;
        }
        
        private void ZoomPreviewImage_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateZoomPosition();
        }
        private void AutoButton_Click(object sender, RoutedEventArgs e)
        {
            ZoomViewModel zoomViewModel = DataContext as ZoomViewModel;
            if(zoomViewModel != null)
            {
                zoomViewModel.IsAutoSelected = true;
            }
        }
        /// <summary>
        /// When nothing is selected, selects the zoom item nearest the playhead, then leaves auto
        /// mode whether or not a selection was made.
        /// </summary>
        private void ManualButton_Click(object sender, RoutedEventArgs e)
        {
            ZoomViewModel zoomViewModel = DataContext as ZoomViewModel;
            if (zoomViewModel != null)
            {
                if(zoomViewModel.ZoomTrack.SelectItem == null && zoomViewModel.ZoomTrack.Items.Count > 0)
                {
                    // The playhead is a frame count and is converted to the same duration units as
                    // item start and end times before any comparison.
                    long currentTiemePosition = RefTime.FrameCountToDuration(zoomViewModel.ZoomTrack.TimelineViewModel.CurrentTime, zoomViewModel.ZoomTrack.TimelineViewModel.FrameRate);
                    // Takes the first item in list order that starts at or after the playhead.
                    VisualItem itemNextCurrentPosition = zoomViewModel.ZoomTrack.Items.FirstOrDefault(item => item.StartTime >= currentTiemePosition);
                    // Existing selectors are cleared first so only the item chosen below ends up
                    // selected.
                    zoomViewModel.ZoomTrack.TimelineViewModel.ClearAllSelectors();
                    if (itemNextCurrentPosition != null)
                    {
                        int indexItemNextCurrentPosition = zoomViewModel.ZoomTrack.Items.IndexOf(itemNextCurrentPosition);
                        // With no earlier item to compare, the first item is chosen.
                        if (indexItemNextCurrentPosition == 0)
                        {
                            zoomViewModel.ZoomTrack.SetSelector(zoomViewModel.ZoomTrack.Items.ElementAt(0));
                        }
                        else
                        {

                            VisualItem itemCurrentPosition = zoomViewModel.ZoomTrack.Items.ElementAt(indexItemNextCurrentPosition - 1);

                            if (itemNextCurrentPosition.StartTime == currentTiemePosition)
                            {
                                zoomViewModel.ZoomTrack.SetSelector(itemNextCurrentPosition);
                            }
                            else if ((itemCurrentPosition.StartTime <= currentTiemePosition && itemCurrentPosition.EndTime >= currentTiemePosition) ||
                              (currentTiemePosition - itemCurrentPosition.EndTime) < (itemNextCurrentPosition.StartTime - currentTiemePosition))
                            {
                                zoomViewModel.ZoomTrack.SetSelector(itemCurrentPosition);
                            }
                            else
                            {
                                zoomViewModel.ZoomTrack.SetSelector(itemNextCurrentPosition);
                            }
                        }
                    }
                    else
                    {
                        // No item starts at or after the playhead, so the last item is taken.
                        zoomViewModel.ZoomTrack.SetSelector(zoomViewModel.ZoomTrack.Items.ElementAt(zoomViewModel.ZoomTrack.Items.Count - 1));
                    }
                }
                zoomViewModel.IsAutoSelected = false;
            }
        }

        /// <summary>
        /// time is a frame count, converted to a duration before the frame is fetched. If no frame
        /// comes back, both the old image and the marker stay as they are.
        /// </summary>
        public void UpdateZoomPreviewImage(long time)
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            BitmapSource bitmapImage = mainWindow.VideoPlaybackViewModel.CurrentPlaybackController.GetVideoSample(RefTime.FrameCountToDuration(time, mainWindow.TimelineViewModel.FrameRate));
            if (bitmapImage != null)
            {
                UpdateZoomPosition();
                zoomPreviewImage.Source = bitmapImage;
            }
        }

        /// <summary>
        /// Maps the item's video coordinates to preview pixels. With resolution width 1920 and a
        /// 480-pixel-wide preview, X 960 becomes 240. The marker is collapsed when nothing is
        /// selected. If the selected item is not a ZoomItem, the marker is shown but not moved.
        /// </summary>
        public void UpdateZoomPosition()
        {
            ZoomViewModel zoomViewModel = DataContext as ZoomViewModel;
            if (zoomViewModel != null)
            {
                zoomPosImage.Visibility = zoomViewModel.ZoomTrack.SelectItem == null ? Visibility.Collapsed : Visibility.Visible;
                if (zoomViewModel.ZoomTrack.SelectItem != null)
                {
                    ZoomItem selectedZoomItem = zoomViewModel.ZoomTrack.SelectItem as ZoomItem;
                    if (selectedZoomItem != null)
                    {
                        double videoX = selectedZoomItem.MousePosition.X;
                        double videoY = selectedZoomItem.MousePosition.Y;

                        double mappedX = (videoX / TimelineViewModel.ResolutionWidth) * zoomPreviewImage.ActualWidth;
                        double mappedY = (videoY / TimelineViewModel.ResolutionHeight) * zoomPreviewImage.ActualHeight;

                        Canvas.SetLeft(zoomPosImage, mappedX);
                        Canvas.SetTop(zoomPosImage, mappedY);
                    }
                }
            }
        }
        /// <summary>
        /// Hidden keeps the marker's layout space, unlike the Collapsed state that
        /// UpdateZoomPosition uses.
        /// </summary>
        public void DisableChangeZoomPosition()
        {
            zoomPosImage.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Pointer offset inside the marker at press time, so the drag moves the marker without
        /// snapping its top-left corner to the pointer.
        /// </summary>
        private Point clickPosition;
        private bool _isMoving = false;
        private void zoomPosImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            // Playback is paused and the preview refreshed to the current frame, so the marker is
            // dragged over a still image.
            if (mainWindow.VideoPlaybackViewModel.CurrentPlaybackController.MediaPlayerState == MediaPlayerState.Play)
            {
                mainWindow.VideoPlaybackViewModel.CurrentPlaybackController.Pause();
                BitmapSource bitmapImage = mainWindow.VideoPlaybackViewModel.CurrentPlaybackController.GetVideoSample(RefTime.FrameCountToDuration(mainWindow.TimelineViewModel.CurrentTime, mainWindow.TimelineViewModel.FrameRate));
                if (bitmapImage != null)
                {
                    zoomPreviewImage.Source = bitmapImage;
                }
            }

            var zoomViewModel = (sender as FrameworkElement).DataContext as ZoomViewModel;
            var selectedZoomItem = zoomViewModel.ZoomTrack.SelectItem;
            if (selectedZoomItem != null)
            {
                // Capturing the mouse keeps move and release events coming here even when the
                // pointer leaves the marker.
                clickPosition = e.GetPosition(zoomPosImage);
                _isMoving = true;
                (sender as FrameworkElement).CaptureMouse();

                e.Handled = true;
                // Opens the undo action that the release handler closes with EndAction.
                selectedZoomItem.StartAction(UndoType.PropertyChanged);
            }
        }

        private void zoomPosImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var zoomViewModel = (sender as FrameworkElement).DataContext as ZoomViewModel;
            var selectedZoomItem = zoomViewModel.ZoomTrack.SelectItem as ZoomItem;
            if (selectedZoomItem != null)
            {
                (sender as FrameworkElement).ReleaseMouseCapture();

                _isMoving = false;
                // The inverse of UpdateZoomPosition's mapping. Left 240 in a 480-wide preview with
                // resolution width 1920 gives X 960.
                double left = Canvas.GetLeft(zoomPosImage);
                double top = Canvas.GetTop(zoomPosImage);

                double mappedX = (left / zoomPreviewImage.ActualWidth) * TimelineViewModel.ResolutionWidth;
                double mappedY = (top / zoomPreviewImage.ActualHeight) * TimelineViewModel.ResolutionHeight;

                // The item is only marked as manual and updated when the position really changed.
                // EndAction still runs either way so the action opened on press is closed.
                if (selectedZoomItem.MousePosition.X != mappedX || selectedZoomItem.MousePosition.Y != mappedY)
                {
                    selectedZoomItem.IsManualZoom = true;
                    selectedZoomItem.MousePosition = new Point(mappedX, mappedY);
                }
                selectedZoomItem.EndAction();
            }
        }

        private void zoomPosImage_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && _isMoving)
            {
                var zoomViewModel = (sender as FrameworkElement).DataContext as ZoomViewModel;
                var selectedZoomItem = zoomViewModel.ZoomTrack.SelectItem;

                var position = e.GetPosition(previewGrid);

                // New top-left is the pointer position in previewGrid minus the grab offset.
                double newX = position.X - clickPosition.X;
                double newY = position.Y - clickPosition.Y;

                if (newX < 0)
                    newX = 0;
                if (newY < 0)
                    newY = 0;
                // Clamps so the whole marker stays inside the grid. In a 480-wide grid with a
                // 32-wide marker, a computed X of 470 becomes 448.
                if ((newX + zoomPosImage.ActualWidth) > previewGrid.ActualWidth)
                    newX = previewGrid.ActualWidth - zoomPosImage.ActualWidth;
                if ((newY + zoomPosImage.ActualHeight) > previewGrid.ActualHeight)
                    newY = previewGrid.ActualHeight - zoomPosImage.ActualHeight;

                Canvas.SetLeft(zoomPosImage, newX);
                Canvas.SetTop(zoomPosImage, newY);
            }
            // Marked handled even when no drag is under way.
            e.Handled = true;
        }

        private void zoomResetBtn_Click(object sender, RoutedEventArgs e)
        {
            var zoomViewModel = (sender as FrameworkElement).DataContext as ZoomViewModel;
            var selectedZoomItem = zoomViewModel.ZoomTrack.SelectItem as ZoomItem;
            if (selectedZoomItem != null)
            {
                // Clearing the manual flag and restoring the original position form one undo step.
                // The marker is then placed with the same mapping UpdateZoomPosition uses.
                selectedZoomItem.StartAction(UndoType.PropertyChanged);

                selectedZoomItem.IsManualZoom = false;
                selectedZoomItem.MousePosition = selectedZoomItem.OriginalMousePosition;

                selectedZoomItem.EndAction();

                double videoX = selectedZoomItem.MousePosition.X;
                double videoY = selectedZoomItem.MousePosition.Y;

                double mappedX = (videoX / TimelineViewModel.ResolutionWidth) * zoomPreviewImage.ActualWidth;
                double mappedY = (videoY / TimelineViewModel.ResolutionHeight) * zoomPreviewImage.ActualHeight;

                Canvas.SetLeft(zoomPosImage, mappedX);
                Canvas.SetTop(zoomPosImage, mappedY);
            }
        }

        /// <summary>
        /// Restores the item's original zoom level as a single undo step.
        /// </summary>
        private void zoomLevelResetBtn_Click(object sender, RoutedEventArgs e)
        {
            var zoomViewModel = (sender as FrameworkElement).DataContext as ZoomViewModel;
            var selectedZoomItem = zoomViewModel.ZoomTrack.SelectItem as ZoomItem;
            if (selectedZoomItem != null)
            {
                selectedZoomItem.StartAction(UndoType.PropertyChanged);
                selectedZoomItem.ZoomLevel = selectedZoomItem.OriginalZoomLevel;
                selectedZoomItem.EndAction();
            }
        }

        /// <summary>
        /// Together with the button-up handler, brackets a slider drag so the level changes made
        /// during it fall between one StartAction and EndAction.
        /// </summary>
        private void zoomSlider_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var zoomViewModel = (sender as FrameworkElement).DataContext as ZoomViewModel;
            var selectedZoomItem = zoomViewModel.ZoomTrack.SelectItem;
            if (selectedZoomItem != null)
            {
                selectedZoomItem.StartAction(UndoType.PropertyChanged);
            }
        }

        private void zoomSlider_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var zoomViewModel = (sender as FrameworkElement).DataContext as ZoomViewModel;
            var selectedZoomItem = zoomViewModel.ZoomTrack.SelectItem;
            if (selectedZoomItem != null)
            {
                selectedZoomItem.EndAction();
            }
        }

        /// <summary>
        /// Runs a license check for this feature key unless App.IsVLProduct is set.
        /// </summary>
        private void ProButton_Click(object sender, RoutedEventArgs e)
        {
            if (!App.IsVLProduct)
            {
                LicenseHelper.CheckLicense("NSR_AutoZoom", true, false);
            }
        }
    }
}
