/*
 * Drives the recording control bar. It uses the main window's screen-recorder view model as its
 * data context and centres itself at the top of the target screen when it loads. It slides up and
 * down with 0.3 s animations on its Top property. Callers invoke StartHide, Pause and Resume as
 * the recording state changes; these attach or detach the hover handlers that reveal the bar and
 * tuck it away, leaving a 1-unit strip visible. SetLocation places the bar beside a given
 * rectangle instead. A background package lookup sets is1001TVsInstalled, which decides whether
 * the phone popup button launches the app or opens the store page.
 */
using DorleRex.Helper;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Windows.Management.Deployment;

namespace DorleRex.Dialog
{
    /// <summary>
    /// Interaction logic for ControlBar.xaml
    /// </summary>
    public partial class ControlBar : Window
    {
        /// <summary>
        /// The timer only exists from Resume until its first tick, or until the bar unloads.
        /// </summary>
        private DispatcherTimer timer;
        private const string Install1001TVsStoreUri = "ms-windows-store://pdp/?productid=STORE_PRODUCT_ID&cid=CAMPAIGN_ID";
        /// <summary>
        /// This flag is written by the background lookup started in the constructor. It stays false
        /// until that lookup finds an app list entry.
        /// </summary>
        bool is1001TVsInstalled;

        #region Window Init

        /// <summary>
        /// 构造函数，初始化布局
        /// </summary>
        public ControlBar()
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            // The data context is assigned before InitializeComponent, so the XAML bindings
            // resolve against the view model from the start.
            this.DataContext = mainWindow.ScreenRecorderViewModel;

            InitializeComponent();

            this.Loaded += ControlBar_Loaded;
            this.Unloaded += ControlBar_Unloaded;

            this.Topmost = true;

            // Moves the frame-rate view's current item to the saved setting so the combo box opens
            // on it. Because the bar is not loaded yet, VideoFrameRateComboBox_SelectionChanged
            // ignores this change.
            mainWindow.ScreenRecorderViewModel.VideoFrameRateView.MoveCurrentTo(CommonSettings.Instance.RecordingVideoFrameRate);
            // The package query runs on the thread pool so the constructor does not wait for it.
            Task.Run(() => Is1001TVInstalled());
        }

        private void ControlBar_Unloaded(object sender, RoutedEventArgs e)
        {
            this.MouseEnter -= ControlBar_MouseEnter;
            this.MouseLeave -= ControlBar_MouseLeave;
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }

            // Clearing the flag means the next WebcamBtn_Click skips the camera list refresh until
            // something sets the flag again.
            if (this.DataContext is ViewModels.ScreenRecorderViewModel viewModel)
            {
                viewModel.IsCameraSettingUpdated = false;
            }
        }

        private void ControlBar_MouseLeave(object sender, MouseEventArgs e)
        {
            // While either popup is open, the bar stays shown. WebcamMenu_Closed later calls this
            // handler to finish hiding.
            if (webcamMenu.IsOpen || phonePopup.IsOpen)
            {
                return;
            }

            // Hide
            var screen = System.Windows.Forms.Screen.FromHandle(this.GetHandle());
            double top = NativeMethods.ConvertPixelToDIU(screen.Bounds.Top, screen);
            var animation = new DoubleAnimation();
            animation.From = top;
            // If the bar is already above the screen top, the animation starts from its current
            // position so it does not jump back down first.
            if (this.Top <= top)
            {
                animation.From = this.Top;
            }
            // The bar ends Height − 1 above the screen top, leaving a 1-unit strip to catch
            // MouseEnter. For example, top 0 and Height 40 gives To = −39.
            animation.To = top - (this.Height - 1.0);
            animation.Duration = new Duration(TimeSpan.Parse("0:0:0.3"));
            this.BeginAnimation(Window.TopProperty, animation);
        }

        private void ControlBar_MouseEnter(object sender, MouseEventArgs e)
        {
            // Show
            var screen = System.Windows.Forms.Screen.FromHandle(this.GetHandle());
            double top = NativeMethods.ConvertPixelToDIU(screen.Bounds.Top, screen);
            var animation = new DoubleAnimation();
            animation.From = top - (this.Height - 1.0);
            // If the bar is already partly lowered, the animation continues from its current Top
            // rather than restarting from the hidden position.
            if (this.Top > top - (this.Height - 1.0))
            {
                animation.From = this.Top;
            }
            animation.To = top;
            animation.Duration = new Duration(TimeSpan.Parse("0:0:0.3"));
            this.BeginAnimation(Window.TopProperty, animation);
        }
        #endregion Window Init

        /// <summary>
        /// ControlBar 窗口加载，自动定位在顶部水平居中
        /// </summary>
        private void ControlBar_Loaded(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            System.Windows.Forms.Screen screen = null;
            // For full-screen recording the bar uses the screen whose device name matches the
            // selected display. For window recording it uses the screen holding the selected
            // window.
            if (mainWindow.ScreenRecorderViewModel.RecordingType == ViewModels.RecordingType.FullScreen)
            {
                screen = System.Windows.Forms.Screen.AllScreens
                .FirstOrDefault(display => display.DeviceName == (mainWindow.ScreenRecorderViewModel.SelectedDisplay as CaptureScreenLib.DisplayRecordingSource).DeviceName);
            }
            else if (mainWindow.ScreenRecorderViewModel.RecordingType == ViewModels.RecordingType.Window)
            {
                screen = System.Windows.Forms.Screen.FromHandle((mainWindow.ScreenRecorderViewModel.SelectedWindow as CaptureScreenLib.WindowRecordingSource).Handle);
            }
            // Otherwise the bar is placed on the screen it currently sits on.
            screen ??= System.Windows.Forms.Screen.FromHandle(this.GetHandle());

            NativeMethods.RECT rect = new NativeMethods.RECT();
            // The extended frame bounds give the window's size in physical pixels, which matches
            // the pixel coordinates that SetWindowPos expects.
            NativeMethods.DwmGetWindowAttribute(this.GetHandle(), NativeMethods.DWMWINDOWATTRIBUTE.DWMWA_EXTENDED_FRAME_BOUNDS, out rect, Marshal.SizeOf<NativeMethods.RECT>());

            // Integer centring works like this: a screen at Left 1920 and Width 1920 with a
            // 400-pixel bar gives 1920 + 960 − 200 = 2680.
            int left = screen.Bounds.Left + ((screen.Bounds.Width / 2) - (rect.Width / 2));

            NativeMethods.SetWindowPos(this.GetHandle(), IntPtr.Zero, left, screen.Bounds.Top, rect.Width, rect.Height, (uint)(NativeMethods.SWP.SWP_NOZORDER | NativeMethods.SWP.SWP_NOACTIVATE | NativeMethods.SWP.SWP_NOOWNERZORDER));
        }

        /// <summary>
        /// 开始自动隐藏
        /// </summary>
        public void StartHide()
        {
            // hide controlbar
            var screen = System.Windows.Forms.Screen.FromHandle(this.GetHandle());
            double top = NativeMethods.ConvertPixelToDIU(screen.Bounds.Top, screen);
            // With no countdown the bar is hidden at once. Otherwise it slides away.
            if (CommonSettings.Instance.CountdownTimes <= 0)
            {
                this.Top = top - (this.Height - 1.0);
            }
            else
            {
                var animation = new DoubleAnimation();
                animation.From = top;
                animation.To = top - (this.Height - 1.0);
                animation.Duration = new Duration(TimeSpan.Parse("0:0:0.3"));
                this.BeginAnimation(Window.TopProperty, animation);
            }
            // The hover handlers are attached only after hiding starts, so the bar stays put until
            // then.
            this.MouseEnter += ControlBar_MouseEnter;
            this.MouseLeave += ControlBar_MouseLeave;
        }

        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {
            // Detaching the hover handlers keeps the bar shown while recording is paused.
            this.MouseEnter -= ControlBar_MouseEnter;
            this.MouseLeave -= ControlBar_MouseLeave;
            var screen = System.Windows.Forms.Screen.FromHandle(this.GetHandle());
            double top = NativeMethods.ConvertPixelToDIU(screen.Bounds.Top, screen);
            // The show animation is skipped when the bar already sits exactly at the screen top.
            if (this.Top != top)
            {
                var animation = new DoubleAnimation();
                animation.From = top - (this.Height - 1.0);
                animation.To = top;
                animation.Duration = new Duration(TimeSpan.Parse("0:0:0.3"));
                this.BeginAnimation(Window.TopProperty, animation);
            }
        }

        /// <summary>
        /// 由暂停状态转为恢复状态
        /// </summary>
        public void Resume()
        {
            // hide controlbar
            var screen = System.Windows.Forms.Screen.FromHandle(this.GetHandle());
            double top = NativeMethods.ConvertPixelToDIU(screen.Bounds.Top, screen);
            var animation = new DoubleAnimation();
            animation.From = top;
            animation.To = top - (this.Height - 1.0);
            animation.Duration = new Duration(TimeSpan.Parse("0:0:0.3"));
            this.BeginAnimation(Window.TopProperty, animation);
            // This DispatcherTimer constructor starts the timer immediately. The 0.5 s interval
            // outlasts the 0.3 s hide animation, so hover tracking resumes only after the bar has
            // moved up.
            timer = new DispatcherTimer(TimeSpan.FromSeconds(0.5), DispatcherPriority.Background, updateTimer_Tick, Dispatcher.CurrentDispatcher);
        }

        private void updateTimer_Tick(object sender, EventArgs e)
        {
            // The timer is one-shot. It stops itself and is dropped after the first tick.
            timer.Stop();
            timer = null;
            this.MouseEnter += ControlBar_MouseEnter;
            this.MouseLeave += ControlBar_MouseLeave;
        }

        /// <summary>
        /// 更新 ControlBar 定位，避免出屏
        /// </summary>
        /// <param name="displayRect"></param>
        /// <param name="handle"></param>
        public void SetLocation(NativeMethods.RECT displayRect, IntPtr handle)
        {
            var screen = System.Windows.Forms.Screen.FromHandle(handle);
            NativeMethods.RECT rect = new NativeMethods.RECT();
            NativeMethods.DwmGetWindowAttribute(this.GetHandle(), NativeMethods.DWMWINDOWATTRIBUTE.DWMWA_EXTENDED_FRAME_BOUNDS, out rect, Marshal.SizeOf<NativeMethods.RECT>());

            double left, top;
            // In window mode the bar goes below the rectangle when it fits in the working area.
            // Otherwise it goes above the rectangle, and if that would cross the screen top, it
            // goes at the bottom of the working area. For example, Bottom 1000, height 50 and
            // WorkingArea.Bottom 1040 overflow, so with Top 200 the bar is placed at 150.
            if ((Application.Current.MainWindow as MainWindow).ScreenRecorderViewModel.RecordingType == ViewModels.RecordingType.Window)
            {
                if (displayRect.Bottom + rect.Height > screen.WorkingArea.Bottom)
                {
                    if (displayRect.Top - rect.Height >= screen.Bounds.Top)
                    {
                        top = displayRect.Top - rect.Height;
                    }
                    else
                    {
                        top = screen.WorkingArea.Bottom - rect.Height;
                    }
                }
                else
                {
                    top = displayRect.Bottom;
                }

                // Horizontally the bar's right edge lines up with the rectangle's right edge,
                // clamped so the bar stays within the screen's left and right bounds.
                if (displayRect.Right - rect.Width < screen.Bounds.Left)
                {
                    left = screen.Bounds.Left;
                }
                else if (displayRect.Right > screen.Bounds.Right)
                {
                    left = screen.Bounds.Right - rect.Width;
                }
                else
                {
                    left = displayRect.Right - rect.Width;
                }

            }
            else
            {
                // Outside window mode the bar takes the rectangle's bottom-right corner with no
                // clamping.
                left = displayRect.Right - rect.Width;
                top = displayRect.Bottom;
            }

            NativeMethods.SetWindowPos(this.GetHandle(), IntPtr.Zero, (int)left, (int)top, rect.Width, rect.Height, (uint)(NativeMethods.SWP.SWP_NOZORDER | NativeMethods.SWP.SWP_NOACTIVATE | NativeMethods.SWP.SWP_NOOWNERZORDER));
        }

        #region 1001+ Button

        private void PhoneBtn_Click(object sender, RoutedEventArgs e)
        {
            // The button text is chosen each time the popup opens, so it reflects the flag as it
            // stands at that moment.
            install1001TVBtn.Content = is1001TVsInstalled ? DorleRex.Resources.Strings.IDS_OPEN_1001TVS : DorleRex.Resources.Strings.IDS_INSTALL_1001TVS;
            phonePopup.IsOpen = true;
        }

        private async Task Is1001TVInstalled()
        {
            var packages = new PackageManager().FindPackagesForUser("", "Publisher.AppPackage_PACKAGE_FAMILY_ID");
            if (!packages.IsNullOrEmpty())
            {
                var package = packages.FirstOrDefault();
                if (package is not null)
                {
                    // The app counts as installed only if the first matching package exposes at
                    // least one app list entry.
                    var entries = await package.GetAppListEntriesAsync();
                    if (entries.FirstOrDefault() is not null)
                    {
                        is1001TVsInstalled = true;
                    }
                }
            }
        }

        private void Install1001TVBtn_Click(object sender, RoutedEventArgs e)
        {
            phonePopup.IsOpen = false;
            if (is1001TVsInstalled)
            {
                // Launching goes through the thread pool, and open repeats the package lookup
                // before it launches anything.
                Task.Run(() => open());
            }
            else
            {
                // Process.Start receives the store URI, which the shell hands to the registered
                // protocol handler.
                Process.Start(Install1001TVsStoreUri);
            }
        }

        private async Task open()
        {
            var packages = new PackageManager().FindPackagesForUser("", "Publisher.AppPackage_PACKAGE_FAMILY_ID");
            if (!packages.IsNullOrEmpty())
            {
                var package = packages.FirstOrDefault();
                if (package is not null)
                {
                    var entries = await package.GetAppListEntriesAsync();
                    var entry = entries.FirstOrDefault();
                    if (entry is not null)
                    {
                        // Only the package's first app list entry is launched.
                        await entry.LaunchAsync();
                    }
                }
            }
        }

        private void LearnMoreBtn_Click(object sender, RoutedEventArgs e)
        {
            phonePopup.IsOpen = false;
            // Opens the guide page through the shell.
            Process.Start(@"https://www.mirror-app.example/phone-screen-mirroring-guide/");
        }

        #endregion 1001+ Button

        #region Webcam Button

        private void WebcamBtn_Click(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement button)
            {
                // When the camera settings have changed, the capture device list is refreshed
                // before the menu is shown.
                if (this.DataContext is ViewModels.ScreenRecorderViewModel viewModel && viewModel.IsCameraSettingUpdated)
                {
                    viewModel.RefreshVideoCaptureItems();
                }
                webcamMenu.PlacementTarget = webcamBtn;
                webcamMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                webcamMenu.DataContext = button.DataContext;
                // The menu's open state follows the toggle, so clicking a checked button opens the
                // menu and unchecking it keeps the menu shut.
                webcamMenu.IsOpen = webcamBtn.IsChecked.Value ;
            }
        }

        private void WebcamBtn_Initialized(object sender, EventArgs e)
        {
            // hook 鼠标左键，显示菜单
            this.webcamBtn.ContextMenu = null;
        }

        private void WebcamMenu_Closed(object sender, RoutedEventArgs e)
        {
            if(this.webcamBtn != null)
            {
                // Unchecking keeps the toggle in step with the closed menu.
                this.webcamBtn.IsChecked = false;
            }

            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            // ControlBar_MouseLeave returned early while the menu was open. During unpaused
            // full-screen recording, the bar is hidden here instead. Both arguments are null
            // because that handler does not read them.
            if (mainWindow.ScreenRecorderViewModel.IsRecordInProgress && !mainWindow.ScreenRecorderViewModel.IsPaused && mainWindow.ScreenRecorderViewModel.RecordingType == ViewModels.RecordingType.FullScreen)
            {
                ControlBar_MouseLeave(null,null);
            }            
        }
        #endregion Webcam Button

        #region VideoFrameRate ComboBox
        private void VideoFrameRateComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The IsLoaded check skips selection changes made before the bar is loaded, such as
            // the one set by MoveCurrentTo in the constructor.
            if (sender is FrameworkElement comboBox && comboBox.IsLoaded)
            {
                // The notification is queued instead of called inline, so it runs after the
                // current selection change has finished processing.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                    mainWindow.ScreenRecorderViewModel.VideoFrameRateChanged();
                }));
            }
        }
        #endregion

    }
}
