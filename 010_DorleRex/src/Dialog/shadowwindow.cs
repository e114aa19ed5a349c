/*
 * A separate window that draws a shadow around a target window given through Show(Window). On load
 * it makes itself a tool window and then follows the target's moves, resizes and state changes. It
 * also keeps itself directly below the target in the z-order. Its bounds are the target's window
 * rectangle grown by ShadowThickness on every side, converted to the target screen's pixels. When
 * the target starts closing, the shadow detaches its handlers and closes too.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Interop;
using System.Diagnostics;
using SharpVectors.Converters;
using DorleRex.Helper;

namespace DorleRex.Dialog
{
    /// <summary>
    /// Interaction logic for ShadowWindow.xaml
    /// </summary>
    public partial class ShadowWindow : Window
    {
        private Window _targetWindow;
        /// <summary>
        /// The margin, in device-independent units, by which the shadow extends past each edge of
        /// the target; the constructor sets it to 9.
        /// </summary>
        public Thickness ShadowThickness { get; private set; }

        public ShadowWindow()
        {
            ShadowThickness = new Thickness(9);
			
            Loaded += self_Loaded;
            InitializeComponent();
        }
        /// <summary>
        /// Hides Window.Show so the shadow cannot appear before it has a target, which self_Loaded
        /// needs.
        /// </summary>
        public new void Show()
        {
            if (_targetWindow == null)
                throw new InvalidOperationException("Please call Show with parameter (Window target).");
            base.Show();
        }
        public void Show(Window target)
        {
            _targetWindow = target;
            base.Show();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
        }

        protected override void OnActivated(EventArgs e)
        {
            // Activating the shadow passes activation to the target and then restacks the shadow
            // under it.
            if (_targetWindow != null)
                _targetWindow.Activate();
            CorrectZOrder();
        }

        void self_Loaded(object sender, RoutedEventArgs e)
        {
            var handle = this.GetHandle();
            var extendedStyle = NativeMethods.GetWindowLong(handle, NativeMethods.GWL_EXSTYLE);
            // 0x80 adds the tool-window extended style, which keeps the shadow off the taskbar and
            // the Alt+Tab list.
            NativeMethods.SetWindowLong(handle, NativeMethods.GWL_EXSTYLE, extendedStyle |
                0x80); // WS_EX_TOOLWINDOW
            this.Activated += ShadowWindow_Activated;
            _targetWindow.LocationChanged += target_LocationChanged;
            _targetWindow.SizeChanged += target_SizeChanged;
            _targetWindow.Closing += targetWindow_Closing;
            _targetWindow.StateChanged += targetWindow_StateChanged;
            _targetWindow.Activated += targetWindow_Activated;
            // Deactivation runs the same handler, so the z-order is corrected on both activation
            // and deactivation.
            _targetWindow.Deactivated += targetWindow_Activated;

            // Called directly to match the target once at load; neither handler reads its
            // arguments.
            target_LocationChanged(null, null); // update our location match target
            target_SizeChanged(null, null); // update our size to match target

            LayoutRoot.Visibility = Visibility.Visible;
        }

        private void ShadowWindow_Activated(object sender, EventArgs e)
        {
            CorrectZOrder();
        }

        /// <summary>
        /// Detaches the target's handlers; runs when the target starts closing.
        /// </summary>
        void self_Unloaded()
        {
            if (_targetWindow != null)
            {
                _targetWindow.LocationChanged -= target_LocationChanged;
                _targetWindow.SizeChanged -= target_SizeChanged;
                _targetWindow.Closing -= targetWindow_Closing;
                _targetWindow.StateChanged -= targetWindow_StateChanged;
                _targetWindow.Activated -= targetWindow_Activated;
            }
        }

        void target_LocationChanged(object sender, EventArgs e)
        {
            var screen = System.Windows.Forms.Screen.FromHandle(_targetWindow.GetHandle());
            NativeMethods.RECT windowRect;
            NativeMethods.GetWindowRect(new WindowInteropHelper(_targetWindow).Handle, out windowRect);
            // Grows the target's pixel rectangle by the converted thickness on each side: if 9
            // units convert to 9 px, a target at 100,100 sized 800x600 yields a shadow at 91,91
            // sized 818x618.
            var left = windowRect.Left - NativeMethods.ConvertDIUToPixel(ShadowThickness.Left, screen);
            var top = windowRect.Top - NativeMethods.ConvertDIUToPixel(ShadowThickness.Top, screen);
            var width = windowRect.Width + NativeMethods.ConvertDIUToPixel(ShadowThickness.Left + ShadowThickness.Right, screen);
            var height = windowRect.Height + NativeMethods.ConvertDIUToPixel(ShadowThickness.Top + ShadowThickness.Bottom, screen);

            // Moves and resizes without touching z-order or activation; CorrectZOrder handles
            // stacking separately.
            NativeMethods.SetWindowPos(this.GetHandle(), IntPtr.Zero,
                (int)left, (int)top, (int)width, (int)height, NativeMethods.SWP_NOZORDER | NativeMethods.SWP_NOOWNERZORDER | NativeMethods.SWP_NOACTIVATE);
        }

        void target_SizeChanged(object s, SizeChangedEventArgs e)
        {
            // The state handler hides the shadow while the target is maximized, so no resize is
            // done then.
            if (_targetWindow.WindowState == WindowState.Maximized)
                return;

            if (!this.IsVisible)
                return;

            // This path starts from ActualWidth and ActualHeight in device-independent units and
            // sets only the size, leaving the position to target_LocationChanged.
            var newWidth = _targetWindow.ActualWidth + ShadowThickness.Left + ShadowThickness.Right;
            var newHeight = _targetWindow.ActualHeight + ShadowThickness.Top + ShadowThickness.Bottom;
            
            System.Console.WriteLine(newWidth.ToString() + "x" + newHeight.ToString());
            base.Dispatcher.Invoke(() =>
            {
                var screen = System.Windows.Forms.Screen.FromHandle(_targetWindow.GetHandle());
                var width = NativeMethods.ConvertDIUToPixel(newWidth, screen);
                var height = NativeMethods.ConvertDIUToPixel(newHeight, screen);

                var hwndSrc = (HwndSource)HwndSource.FromDependencyObject(this);

                bool b = NativeMethods.SetWindowPos(hwndSrc.Handle, new IntPtr(0), 0, 0, (int)width, (int)height, NativeMethods.SWP_NOZORDER | NativeMethods.SWP_NOOWNERZORDER |
                    NativeMethods.SWP_NOMOVE | NativeMethods.SWP_NOACTIVATE);
            });
        }

        private void targetWindow_Closing(object sender, CancelEventArgs e)
        {
            Closing -= targetWindow_Closing;
            // Detaches from the target, then closes the shadow along with it.
            self_Unloaded();
            Close();
        }

        private void targetWindow_StateChanged(object sender, EventArgs e)
        {
            switch (_targetWindow.WindowState)
            {
               
                case WindowState.Maximized:
                    // Maximized: hidden with command 0 (SW_HIDE) and made transparent, while the
                    // shadow itself returns to normal state.
                    WindowExtensions.ShowWindow(this, 0);
                    this.Opacity = 0;
                    WindowState = WindowState.Normal;
                    break;
                case WindowState.Minimized:
                    WindowState = WindowState.Minimized;
                    this.Opacity = 0;
                    break;
                case WindowState.Normal:
                    // Normal: made opaque and shown again; ShowWindow skips the call if the window
                    // is already visible.
                    WindowState = WindowState.Normal;
                    this.Opacity = 1;
                    WindowExtensions.ShowWindow(this, NativeMethods.SW_SHOW);
                    break;
                default:
                    Trace.Fail("Unexpected window state");
                    break;
            }
        }

        public void CorrectZOrder()
        {
            if (_targetWindow == null)
                return;

            var targetHwndSource = (HwndSource)PresentationSource.FromDependencyObject(_targetWindow);
            var selfHwndSource = (HwndSource)PresentationSource.FromDependencyObject(this);

            if (targetHwndSource != null && selfHwndSource != null)
            {
                // GW_HWNDNEXT returns the window just below the target. The shadow is restacked
                // only when it is not already there, and is inserted after the target without
                // being moved, resized or activated.
                if (NativeMethods.GetWindow(targetHwndSource.Handle, 2 /* GW_HWNDNEXT */) != selfHwndSource.Handle)
                {
                    NativeMethods.SetWindowPos(selfHwndSource.Handle, targetHwndSource.Handle, 0, 0, 0, 0, NativeMethods.SWP_NOSIZE | NativeMethods.SWP_NOMOVE | NativeMethods.SWP_NOACTIVATE);
                }
            }
        }

        private void targetWindow_Activated(object sender, EventArgs e)
        {
            CorrectZOrder();
        }

    }
}
