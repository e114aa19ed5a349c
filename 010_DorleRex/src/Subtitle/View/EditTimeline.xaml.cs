/*
 * Hosts the subtitle timeline and binds it to the main window's TimelineViewModel. A left press on
 * a bare Grid moves the current time to the clicked x position, converted through the view model's
 * zoom, and captures the mouse to the tick grid until a left release on a Grid lets it go.
 */
using DorleRex.Subtitle.Control;
using DorleRex.Subtitle.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DorleRex.Subtitle.View
{
    /// <summary>
    /// EditTimeline.xaml 的交互逻辑
    /// </summary>
    public partial class EditTimeline : UserControl
    {
        MainWindow mainWindow;
        public EditTimeline()
        {
            InitializeComponent();

            // The main window must be a MainWindow: with any other window the cast gives null and
            // the next line throws a NullReferenceException.
            mainWindow = Application.Current.MainWindow as MainWindow;

            DataContext = mainWindow.SubtitleViewModel.TimelineViewModel;

            ShowTimeRelatedControl(true);
            Timeline_ContentTrackScrollViewer.SizeChanged += Timeline_ContentTrackScrollViewer_SizeChanged;
        }

        private void Timeline_ContentTrackScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
           
        }

        private void ShowTimeRelatedControl(bool bShow)
        {
            var visibility = bShow ? Visibility.Visible : Visibility.Hidden;

            TimeTickGrid.Visibility = visibility;
            CursorMarker.Visibility = visibility;
        }

        private void TimelineSubtitleItems_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var source = e.OriginalSource;

            // Only presses whose original source is a Grid itself seek; presses on any other
            // element are left alone.
            if (source is Grid)
            {
                double x = e.GetPosition(TimeTickGrid).X;
                TimelineViewModel viewModel = DataContext as TimelineViewModel;
                viewModel.SetCurrentTime(TimeLineConstant.ConvertUIWidthToTime(viewModel.Zoom, x));
                Mouse.Capture(TimeTickGrid);
            }            
        }

        private void TimelineSubtitleItems_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var source = e.OriginalSource;
            if (source is Grid)
            {
                Mouse.Capture(null);
            }            
        }

        public void UpdateTimeTickBar()
        {
            // Only marks the canvas for redrawing; the ticks are rendered again on the next layout
            // pass.
            TickCanvas.InvalidateVisual();
        }
    }
}
