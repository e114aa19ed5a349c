/*
 * Shows a small window over its owner window with the given data context, and in full-screen mode
 * keeps it near the owner's centre. On load it subscribes to the owner's size and location events
 * and positions itself, and on unload it unsubscribes. A Win32 message hook blocks system move
 * commands so the window cannot be dragged. Key and mouse activity return focus to the owner.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using DorleRex.Helper;
using DorleRex.Model;
using Screen = System.Windows.Forms.Screen;

namespace DorleRex.View
{
    /// <summary>
    /// Interaction logic for PlayPauseWindow.xaml
    /// </summary>
    public partial class PlayPauseWindow : Window
    {
        /// <summary>
        /// Set once in the constructor; only when true does UpdateWindowPosition move the window.
        /// </summary>
        private bool isFullScreen;
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_MOVE = 0xF010;

        /// <summary>
        /// Constructor
        /// </summary>
        public PlayPauseWindow(bool isFullScreen, object dataContext)
        {
            InitializeComponent();
            DataContext = dataContext;
            this.isFullScreen = isFullScreen;

            // The message hook needs a window handle, which exists only once SourceInitialized
            // fires.
            SourceInitialized += BackWindow_SourceInitialized;
            this.Focusable = false;

            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
        }

        void self_Unloaded(object sender, RoutedEventArgs e)
        {
            Owner.SizeChanged -= owner_SizeChanged;
            Owner.LocationChanged -= owner_LocationChanged;
        }

        void self_Loaded(object sender, RoutedEventArgs e)
        {
            if (!isFullScreen)
            {
                Screen ownerScreen = Screen.FromHandle(this.GetHandle());
                var ownerRect = NativeMethods.GetWindowRect(new WindowInteropHelper(Owner).Handle);
                var mainScreen = Application.Current.MainWindow;
            }
            // These handlers are removed again in self_Unloaded.
            Owner.SizeChanged += owner_SizeChanged;
            Owner.LocationChanged += owner_LocationChanged;
            UpdateWindowPosition();
            if (Owner != null)
            {
                // Hands keyboard focus back to the owner right after the window appears.
                Owner.Focus();
            }
        }

        void owner_LocationChanged(object sender, EventArgs e)
        {
            Screen ownerScreen = Screen.FromHandle(Owner.GetHandle());
            var ownerRect = NativeMethods.GetWindowRect(new WindowInteropHelper(Owner).Handle);
            var mainScreen = Application.Current.MainWindow;
        }

        void owner_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.UpdateWindowPosition();
        }

        /// <summary>
        /// Places the window using the owner's bounds in screen pixels, converted to
        /// device-independent units for the screen this window is on.
        /// </summary>
        public void UpdateWindowPosition()
        {
            if (Owner == null)
                return;
            if (!isFullScreen)
            {
                Screen ownerScreen = Screen.FromHandle(this.GetHandle());
                var ownerRect = NativeMethods.GetWindowRect(new WindowInteropHelper(Owner).Handle);
                var mainScreen = Application.Current.MainWindow;
                return;
            }

            Screen screen = Screen.FromHandle(this.GetHandle());
            Rect ownerPos = NativeMethods.GetWindowRect(new WindowInteropHelper(Owner).Handle);
            // For example, owner Left 100 and Width 800 give pixel x 500, which is converted for
            // that screen before 32 is subtracted.
            this.Left = NativeMethods.ConvertPixelToDIU((int)(ownerPos.Left + ownerPos.Width / 2), screen) - 32;
            this.Top = NativeMethods.ConvertPixelToDIU((int)(ownerPos.Top + ownerPos.Height / 2), screen) - 32;
        }

        private void BackWindow_SourceInitialized(object sender, EventArgs e)
        {
            WindowInteropHelper helper = new WindowInteropHelper(this);
            // Routes every Win32 message for this window through WndProc before WPF handles it.
            HwndSource.FromHwnd(helper.Handle).AddHook(this.WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // The low four bits of a WM_SYSCOMMAND wParam are used internally by Windows, so they
            // are masked off before comparing with SC_MOVE.
            if (msg == WM_SYSCOMMAND && (wParam.ToInt32() & 0xFFF0) == SC_MOVE)
            {
                // Marking the move command handled stops it, so the window keeps its computed
                // position.
                handled = true;
            }
            return IntPtr.Zero;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (Owner != null)
            {
                Owner.Focus();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (Owner != null)
            {
                Owner.Focus();
            }
        }

        /// <summary>
        /// Left empty, so a left click does no handling here and does not return focus to the
        /// owner.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
        }
    }
}
