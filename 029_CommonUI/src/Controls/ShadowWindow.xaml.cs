/*
 * Runs a separate layered window that follows a host window and sits directly beneath it in
 * z-order, sized larger than the host by ShadowThickness on each side. Show(Window) must be called
 * first, since it stores the host that the Loaded handler then subscribes to for moves, resizes,
 * state changes, activation and closing. Position is read from the host's native rectangle and
 * converted to device-independent units, while resizing goes through SetWindowPos in pixels.
 * Z-order is re-checked on activation, on the shadow's own WM_WINDOWPOSCHANGED, and by a short
 * timer burst after load.
 */
using CommonUI.Infrastructure;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace CommonUI.Controls
{
    public partial class ShadowWindow : Window
    {
        /// <summary>
        /// Win32 values: index of the extended style for GetWindowLong/SetWindowLong, and the
        /// layered-window bit OR'd into it on load.
        /// </summary>
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_LAYERED = 0x80;
        /// <summary>
        /// ShowWindow commands used to hide the shadow while the host is maximized and to show it
        /// again on restore.
        /// </summary>
        private const int SW_HIDE = 0;
        private const int SW_SHOW = 5;
        /// <summary>
        /// Message sent after a window's size, position or z-order changed; the hook uses it to put
        /// the shadow back below the host.
        /// </summary>
        private const int WM_WINDOWPOSCHANGED = 0x47;
        /// <summary>
        /// GetWindow relation returning the window just below a given one in z-order, followed by
        /// SetWindowPos flags that leave size, position, z-order, activation or owner ordering
        /// unchanged as combined per call.
        /// </summary>
        private const uint GW_HWNDNEXT = 2;
        private const uint SWP_NOSIZE = 0x1;
        private const uint SWP_NOMOVE = 0x2;
        private const uint SWP_NOZORDER = 0x4;
        private const uint SWP_NOACTIVATE = 0x10;
        private const uint SWP_NOOWNERZORDER = 0x200;

        /// <summary>
        /// Host window set by Show(Window); null until then, which makes Show() throw and
        /// CorrectZOrder do nothing.
        /// </summary>
        Window _targetWindow;

        /// <summary>
        /// Layout insets for shadow hit-testing and positioning. Read from theme resource
        /// <c>Ui.MainWindow.Shadow.Margin</c>.
        /// </summary>
        public Thickness ShadowThickness { get; private set; }

        /// <summary>
        /// Timer and remaining tick count for the post-load z-order burst; a null timer means no
        /// burst is running.
        /// </summary>
        private DispatcherTimer _zOrderBurstTimer;
        private int _zOrderBurstTicksLeft;

        public ShadowWindow()
        {
            // Read only here, so a theme change after construction does not move the shadow edges.
            ShadowThickness = ResolveShadowThickness();
            Loaded += Self_Loaded;

            SourceInitialized += ShadowWindow_SourceInitialized;
            // Stops and unhooks a running burst timer when the shadow closes before its ticks run
            // out.
            Closed += (s, ev) => StopZOrderBurst();

            InitializeComponent();
        }

        private static Thickness ResolveShadowThickness()
        {
            if (Application.Current != null)
            {
                object res = Application.Current.TryFindResource("Ui.MainWindow.Shadow.Margin");
                if (res is Thickness t)
                {
                    return t;
                }
            }

            // Fallback when there is no Application, or the resource is missing or not a
            // Thickness: 9 DIU on every side.
            return new Thickness(9d);
        }

        /// <summary>
        /// Hides Window.Show so the shadow cannot be shown without a host; once a host is stored it
        /// simply shows the window again.
        /// </summary>
        public new void Show()
        {
            if (_targetWindow == null)
            {
                throw new InvalidOperationException("Call Show(Window target) with the host window.");
            }

            base.Show();
        }

        public void Show(Window target)
        {
            _targetWindow = target;
            Visibility = Visibility.Visible;
            base.Show();
            // Placed below the host right away; CorrectZOrder returns early if either native
            // source is not yet available.
            CorrectZOrder();
        }

        protected override void OnActivated(EventArgs e)
        {
            if (_targetWindow != null)
            {
                // Forwards activation to the host, so clicking the shadow area leaves the host as
                // the active window.
                _targetWindow.Activate();
            }

            CorrectZOrder();
            base.OnActivated(e);
        }

        /// <summary>
        /// Applies WS_EX_LAYERED, hooks target position/size/state events and syncs geometry and z-order once loaded.
        /// </summary>
        private void Self_Loaded(object sender, RoutedEventArgs e)
        {
            var hwnd = WindowShadowInterop.GetHandle(this);
            int exStyle = WindowShadowInterop.GetWindowLong(hwnd, GWL_EXSTYLE);
            // Adds WS_EX_LAYERED to the existing extended style instead of replacing it.
            WindowShadowInterop.SetWindowLong(hwnd, GWL_EXSTYLE, exStyle | WS_EX_LAYERED);

            Activated += ShadowWindow_Activated;
            _targetWindow.LocationChanged += Target_LocationChanged;
            _targetWindow.SizeChanged += Target_SizeChanged;
            _targetWindow.Closing += TargetWindow_Closing;
            _targetWindow.StateChanged += TargetWindow_StateChanged;
            _targetWindow.Activated += TargetWindow_Activated;
            _targetWindow.Deactivated += TargetWindow_Activated;

            // Runs both handlers once with null arguments for initial placement; neither reads its
            // parameters.
            Target_LocationChanged(null, null);
            Target_SizeChanged(null, null);
            LayoutRoot.Visibility = Visibility.Visible;

            CorrectZOrder();
            StartZOrderBurst();
        }

        private void ShadowWindow_Activated(object sender, EventArgs e)
        {
            CorrectZOrder();
        }

        private void Self_Unloaded()
        {
            if (_targetWindow == null)
            {
                return;
            }

            _targetWindow.LocationChanged -= Target_LocationChanged;
            _targetWindow.SizeChanged -= Target_SizeChanged;
            _targetWindow.Closing -= TargetWindow_Closing;
            _targetWindow.StateChanged -= TargetWindow_StateChanged;
            _targetWindow.Activated -= TargetWindow_Activated;
            _targetWindow.Deactivated -= TargetWindow_Activated;
        }

        private void Target_LocationChanged(object sender, EventArgs e)
        {
            // Uses the host's native rectangle in pixels, converted to DIU, rather than the host's
            // Left/Top properties.
            WindowShadowInterop.GetWindowRect(new WindowInteropHelper(_targetWindow).Handle, out var rect);
            double left = WindowShadowInterop.ConvertPixelToDiu(rect.Left);
            double top = WindowShadowInterop.ConvertPixelToDiu(rect.Top);
            // Example with the default thickness 9: a host 100 DIU from the left puts the shadow
            // at 91, so its frame surrounds the host evenly.
            Left = left - ShadowThickness.Left;
            Top = top - ShadowThickness.Top;
        }

        private void Target_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // While the host is maximized the state handler keeps the shadow hidden, so its size
            // is left untouched.
            if (_targetWindow.WindowState == WindowState.Maximized)
            {
                return;
            }

            // Do not use IsLoaded (tracks FrameworkElement logical tree, not visibility).
            // While hidden, the shadow stays IsVisible=false.
            if (!IsVisible)
            {
                return;
            }

            // Example with thickness 9: an 800x600 host gives an 818x618 DIU shadow, converted to
            // pixels before SetWindowPos.
            double newWidth = _targetWindow.ActualWidth + ShadowThickness.Left + ShadowThickness.Right;
            double newHeight = _targetWindow.ActualHeight + ShadowThickness.Top + ShadowThickness.Bottom;

            Dispatcher.Invoke(() =>
            {
                int newWidthPixel = WindowShadowInterop.ConvertDiuToPixel(newWidth);
                int newHeightPixel = WindowShadowInterop.ConvertDiuToPixel(newHeight);

                var s = PresentationSource.FromDependencyObject(this) as HwndSource;
                // SWP_NOMOVE and SWP_NOZORDER change only the size; position comes from
                // Target_LocationChanged and ordering from CorrectZOrder.
                WindowShadowInterop.SetWindowPos(
                    s.Handle,
                    IntPtr.Zero,
                    0, 0, newWidthPixel, newHeightPixel,
                    SWP_NOZORDER | SWP_NOACTIVATE | SWP_NOOWNERZORDER | SWP_NOMOVE);
            });
        }

        private void TargetWindow_Closing(object sender, CancelEventArgs e)
        {
            Closing -= TargetWindow_Closing;
            // Detaches from the host's events, then closes the shadow along with the host.
            Self_Unloaded();
            Close();
        }

        private void TargetWindow_StateChanged(object sender, EventArgs e)
        {
            switch (_targetWindow.WindowState)
            {
                case WindowState.Maximized:
                    // Hidden and transparent while maximized, with the shadow itself kept Normal,
                    // so a later restore only needs to show it.
                    WindowShadowInterop.ShowWindow(this, SW_HIDE);
                    Opacity = 0; // Shadow will be displayed when window is restored.
                    WindowState = WindowState.Normal;
                    break;
                case WindowState.Minimized:
                    // Minimizing the shadow as well keeps it from staying on screen without its
                    // host.
                    WindowState = WindowState.Minimized;
                    Opacity = 0; // Shadow will be displayed when window is restored.
                    break;
                case WindowState.Normal:
                    WindowState = WindowState.Normal;
                    Opacity = 1; // Shadow is restored, make sure it is visible.
                    WindowShadowInterop.ShowWindow(this, SW_SHOW);
                    break;
                default:
                    // No shadow state is changed for any other value.
                    Trace.Fail("Unexpected window state");
                    break;
            }
        }

        public void CorrectZOrder()
        {
            if (_targetWindow == null)
            {
                return;
            }

            var targetSource = (HwndSource)PresentationSource.FromDependencyObject(_targetWindow);
            var shadowSource = (HwndSource)PresentationSource.FromDependencyObject(this);

            if (targetSource != null && shadowSource != null)
            {
                // Nothing is done when the shadow is already directly below the host; this stops
                // the SetWindowPos call, and the WM_WINDOWPOSCHANGED it raises, from re-entering
                // here endlessly.
                if (WindowShadowInterop.GetWindow(targetSource.Handle, GW_HWNDNEXT) != shadowSource.Handle)
                {
                    // Passing the host as insert-after handle places the shadow immediately below
                    // it without moving, resizing or activating it.
                    WindowShadowInterop.SetWindowPos(
                        shadowSource.Handle,
                        targetSource.Handle,
                        0, 0, 0, 0,
                        SWP_NOACTIVATE | SWP_NOSIZE | SWP_NOMOVE);
                }
            }
        }

        private void TargetWindow_Activated(object sender, EventArgs e)
        {
            CorrectZOrder();
        }

        private void ShadowWindow_SourceInitialized(object sender, EventArgs e)
        {
            var source = PresentationSource.FromVisual(this) as HwndSource;

            if (source != null)
            {
                // The hook needs the native handle, which exists only from SourceInitialized
                // onward.
                source.AddHook(ShadowWindowProc);
            }
        }

        private IntPtr ShadowWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_WINDOWPOSCHANGED)
            {
                // Only in Normal state, since otherwise the shadow is hidden or minimized.
                if (_targetWindow != null && _targetWindow.WindowState == WindowState.Normal)
                {
                    CorrectZOrder();
                }
            }

            // handled is left false, so the message continues to normal processing.
            return IntPtr.Zero;
        }

        /// <summary>
        /// Re-sync target→shadow z-order briefly after load so late activation/DWM steps do not leave
        /// the shadow above the target.
        /// </summary>
        private void StartZOrderBurst()
        {
            // Stops any previous burst first, so two timers never run at once.
            StopZOrderBurst();
            // 20 ticks at 100 ms re-check z-order for about two seconds after load.
            _zOrderBurstTicksLeft = 20;
            _zOrderBurstTimer = new DispatcherTimer(
                DispatcherPriority.Normal,
                Dispatcher)
            {
                Interval = TimeSpan.FromMilliseconds(100)
            };

            _zOrderBurstTimer.Tick += ZOrderBurstTimer_Tick;
            _zOrderBurstTimer.Start();
        }

        private void ZOrderBurstTimer_Tick(object sender, EventArgs e)
        {
            if (_targetWindow != null && _targetWindow.WindowState == WindowState.Normal)
            {
                CorrectZOrder();
            }

            if (--_zOrderBurstTicksLeft <= 0)
            {
                StopZOrderBurst();
            }
        }

        private void StopZOrderBurst()
        {
            if (_zOrderBurstTimer != null)
            {
                _zOrderBurstTimer.Stop();
                _zOrderBurstTimer.Tick -= ZOrderBurstTimer_Tick;
                _zOrderBurstTimer = null;
            }
        }
    }
}
