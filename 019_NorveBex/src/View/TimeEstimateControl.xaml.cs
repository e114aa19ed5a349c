/*
 * Code-behind for a time-estimate panel that follows the application zoom: each zoom command moves
 * its large font size and the vertical margins of six text blocks by one unit. It finds the list
 * view model through the main window's DataContext. It subscribes to that model's ZoomChanged
 * event while loaded and unsubscribes when unloaded. When automatic saving of settings is on, the
 * starting font size comes from the saved zoom factor.
 */
using System.Windows;
using System.Windows.Controls;
using NorveBex.ViewModel;

namespace NorveBex.View
{
    /// <summary>
    /// TimeEstimateControl.xaml 的交互逻辑
    /// </summary>
    public partial class TimeEstimateControl : UserControl
    {
        public double TimeLargeFontSize
        {
            get { return (double)GetValue(TimeLargeFontSizeProperty); }
            set { SetValue(TimeLargeFontSizeProperty, value); }
        }

        /// <summary>
        /// The default of 16 matches defaultLargeFontSize, which a zoom reset returns to.
        /// </summary>
        public static readonly DependencyProperty TimeLargeFontSizeProperty =
            DependencyProperty.Register("TimeLargeFontSize", typeof(double), typeof(TimeEstimateControl), new PropertyMetadata(16.0));


        /// <summary>
        /// Looked up afresh on every access. It is null when there is no main window or its
        /// DataContext is not a MainViewModel, and in that case the control never subscribes.
        /// </summary>
        USBListViewModel viewModel
        {
            get
            {
                var mainWindow = Application.Current.MainWindow;
                return (mainWindow?.DataContext as MainViewModel)?.USBListViewModel;
            }
        }

        double defaultLargeFontSize = 16;

        public TimeEstimateControl()
        {
            InitializeComponent();
            //是否上次保存缩放开关
            var isSavingSetting = Properties.Settings.Default.IsAutoSaveSettingOn;
            if (isSavingSetting)
            {
                // Each 0.1 of zoom above 1.0 adds one point, and the cast truncates toward zero. A
                // saved factor of 1.5 gives 0.5 / 0.1 = 5, so the font starts at 21.
                var factor = (int)((Properties.Settings.Default.zoomFactor - 1.0d) / 0.1);
                TimeLargeFontSize = defaultLargeFontSize + factor;
            }

            this.Loaded += TimeEstimateControl_Loaded;
            this.Unloaded += TimeEstimateControl_Unloaded;
        }

        private void TimeEstimateControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.ZoomChanged -= ViewModel_ZoomChanged;
            }
        }

        private void TimeEstimateControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.ZoomChanged += ViewModel_ZoomChanged;
            }
        }

        private void ViewModel_ZoomChanged(object sender, ZoomEventEventArgs e)
        {
            // Zoom out shrinks the font by one and lowers each top margin by one while it is above
            // 0. For text3_0, text3_1 and text4 the bottom margin is set to the new top value; the
            // other blocks keep a bottom of 0. Left and right always stay 10.
            if (e.CommandType == ZoomCommandType.zoomOut)
            {
                TimeLargeFontSize--;

                if (text1_0.Margin.Top > 0)
                {
                    text1_0.Margin = new Thickness(10, text1_0.Margin.Top - 1d, 10, 0);
                }
                if (text1_1.Margin.Top > 0)
                {
                    text1_1.Margin = new Thickness(10, text1_1.Margin.Top - 1d, 10, 0);
                }
                if (text2.Margin.Top > 0)
                {
                    text2.Margin = new Thickness(10, text2.Margin.Top -1d, 10, 0);
                }

                if (text3_0.Margin.Top > 0)
                {
                    text3_0.Margin = new Thickness(10, text3_0.Margin.Top - 1d, 10, text3_0.Margin.Top - 1d);
                }
                if (text3_1.Margin.Top > 0)
                {
                    text3_1.Margin = new Thickness(10, text3_1.Margin.Top - 1d, 10, text3_1.Margin.Top - 1d);
                }

                if (text4.Margin.Top > 0)
                {
                    text4.Margin = new Thickness(10, text4.Margin.Top - 1d, 10, text4.Margin.Top - 1d);
                }
            }
            else if (e.CommandType == ZoomCommandType.zoomIn)
            {
                // Zoom in mirrors zoom out, with margins rising only while below 8. The font size
                // is not capped here in either direction, so it keeps changing after the margins
                // stop.
                TimeLargeFontSize++;
                if (text1_0.Margin.Top < 8)
                {
                    text1_0.Margin = new Thickness(10, text1_0.Margin.Top + 1d, 10, 0);
                }
                if (text1_1.Margin.Top < 8)
                {
                    text1_1.Margin = new Thickness(10, text1_1.Margin.Top + 1d, 10, 0);
                }
                if (text2.Margin.Top < 8)
                {
                    text2.Margin = new Thickness(10, text2.Margin.Top + 1d, 10, 0);
                }

                if (text3_0.Margin.Top < 8)
                {
                    text3_0.Margin = new Thickness(10, text3_0.Margin.Top + 1d, 10, text3_0.Margin.Top + 1d);
                }
                if (text3_1.Margin.Top < 8)
                {
                    text3_1.Margin = new Thickness(10, text3_1.Margin.Top + 1d, 10, text3_1.Margin.Top + 1d);
                }

                if (text4.Margin.Top < 8)
                {
                    text4.Margin = new Thickness(10, text4.Margin.Top + 1d, 10, text4.Margin.Top + 1d);
                }
            }
            else
            {
                // Any other command type restores the default font size and the full 8-unit
                // margins, ignoring any saved zoom factor.
                TimeLargeFontSize = defaultLargeFontSize;
                text1_0.Margin = new Thickness(10, 8, 10, 0);
                text1_1.Margin = new Thickness(10, 8, 10, 0);
                text2.Margin = new Thickness(10, 8, 10, 0);
                text3_0.Margin = new Thickness(10, 8, 10, 8);
                text3_1.Margin = new Thickness(10, 8, 10, 8);
                text4.Margin = new Thickness(10, 8, 10, 8);
            }
        }
    }
}
