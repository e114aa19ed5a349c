/*
 * Shows a navigation Frame in a separate borderless, owned window laid over a Border of a target
 * window, so the page appears to sit inside that Border. The overlay window is shown when the
 * target window loads. It is then moved and resized to the Border's screen rectangle whenever the
 * Border resizes or the window moves. Navigated events from the Frame are passed on to
 * subscribers, and Dispose closes the overlay window.
 */
using BackItUp.Theme.Utility;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace BackItUp.Theme.CustomControl.WebBrowser
{
    public class VisibleFrame : IDisposable
    {
        private Window targetWindow;
        private Border targetControl;
        private Frame frame;
        private bool _alreadyDisposed;

        public event NavigatedEventHandler Navigated;

        /// <summary>
        /// Created together with the instance, so the constructor must run on a WPF UI thread.
        /// </summary>
        Window w = new Window
        {
            WindowStyle = WindowStyle.None,
            ShowInTaskbar = false,
            ResizeMode = ResizeMode.NoResize,
        };

        public VisibleFrame(Window targetWindow, Border targetControl, string initialLocation)
        {
            this.targetWindow = targetWindow;
            this.targetControl = targetControl;
            targetWindow.Loaded += WindowLoad;

            frame = new Frame();
            frame.Navigated += frame_Navigated;
            frame.NavigationFailed += frame_NavigationFailed;
            frame.LoadCompleted += frame_LoadCompleted;

            if (!string.IsNullOrEmpty(initialLocation))
            {
                // Navigation can begin here, before the overlay window is shown; the Frame becomes
                // visible only in WindowLoad.
                Navigate(initialLocation);
            }
        }

        void frame_LoadCompleted(object sender, NavigationEventArgs e)
        {
        }

        void frame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
        }

        void frame_Navigated(object sender, NavigationEventArgs e)
        {
            if (Navigated != null)
            {
                Navigated(sender, e);
            }
        }

        public void WindowLoad(object sender, RoutedEventArgs e)
        {
            w.Owner = targetWindow;
            w.Content = frame;
            // These handlers are attached only after load, when the target window has a
            // presentation source. They are not removed on dispose, which is why RepaintFrame
            // checks the disposed flag.
            targetControl.SizeChanged += (d, i) => RepaintFrame();
            targetWindow.LocationChanged += (d, s) => RepaintFrame();
            w.Show();

            RepaintFrame();
        }

        private void RepaintFrame()
        {
            if (_alreadyDisposed)
            {
                return;
            }

            var source = PresentationSource.FromVisual(targetWindow) as System.Windows.Interop.HwndSource;
            var t = source.CompositionTarget;
            // TransformToDevice turns device-independent units into pixels: at 150% scaling a
            // Border at (100, 40) sized 200x100 becomes (150, 60) and 300x150. ClientToScreen then
            // adds the window's client origin on screen.
            var loc = t.TransformToDevice
                .Transform(targetControl.TranslatePoint(new Point(), targetWindow));
            var p = new Win32.POINT((int)loc.X, (int)loc.Y);
            Win32.ClientToScreen(source.Handle, ref p);
            var size = t.TransformToDevice
                .Transform(new Point(targetControl.ActualWidth, targetControl.ActualHeight));
            Win32.MoveWindow(
                (PresentationSource.FromVisual(w) as System.Windows.Interop.HwndSource).Handle,
                p.X, p.Y, (int)size.X, (int)size.Y, true);
        }

        internal void Navigate(string location)
        {
            // The string must be an absolute URI; a relative one makes the Uri constructor throw.
            frame.NavigationService.Navigate(new Uri(location));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDispose)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            if (isDispose)
            {
                frame.StopLoading();
                frame.Navigated -= frame_Navigated;
                frame.NavigationFailed -= frame_NavigationFailed;
                frame.LoadCompleted -= frame_LoadCompleted;
                targetWindow.Loaded -= WindowLoad;
                w.Owner = null;
                w.Content = null;
                w.Close();
                frame = null;
            }

            _alreadyDisposed = true;
        }

        ~VisibleFrame()
        {
            // From the finalizer only the disposed flag is set; the window and frame are left
            // untouched.
            Dispose(false);
        }
    }
}
