/*
 * Keeps a helper window lined up with its owner. In full-screen mode it is placed at the top left
 * and made as wide as the main window's screen. Otherwise it follows the owner's rectangle, 80
 * DIUs below the owner's top edge. Its position is taken when it loads and again on every owner
 * move or resize; the owner handlers are attached on load and removed on unload. A message hook
 * blocks system move commands, and key presses and mouse movement push focus back to the owner, so
 * this window shows content but does not keep input.
 */
using DorleRex.Helper;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DrawingRectangle = System.Drawing.Rectangle;
using Screen = System.Windows.Forms.Screen;

namespace DorleRex.View
{
    /// <summary>
    /// Interaction logic for BackWindow.xaml
    /// </summary>
    public partial class BackWindow : FadeInWindow
    {
        private bool isFullScreen;
        public BackWindow(bool isFullScreen, object dataContext)
        {
            InitializeComponent();
            DataContext = dataContext;
            this.isFullScreen = isFullScreen;
            this.SourceInitialized += new EventHandler(BackWindow_SourceInitialized);
            // In full-screen mode the placement is fixed here and never updated by
            // UpdateWindowPosition or the load handler, which only handle the other case. The
            // width comes from the screen holding the main window, converted from pixels to DIUs.
            if (isFullScreen == true)
            {
                var bounds = System.Windows.Forms.Screen.FromHandle(Application.Current.MainWindow.GetHandle()).Bounds;
                this.Left = 0;
                this.Top = 0;
                this.Width = DpiHelpers.ConvertPixelToDIU(bounds.Width);
            }
            this.Focusable = false;
            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            Owner.SizeChanged -= owner_SizeChanged;
            Owner.LocationChanged -= owner_LocationChanged;
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            if (!isFullScreen)
            {
                // The owner's rectangle comes back in pixels and is converted using the screen
                // this window is on. The width needs no conversion, since Owner.Width is already
                // in DIUs.
                var screen = System.Windows.Forms.Screen.FromHandle(this.GetHandle());
                var bounds = NativeMethods.GetWindowRect(new System.Windows.Interop.WindowInteropHelper(Owner).Handle);
                this.Left = NativeMethods.ConvertPixelToDIU((int)bounds.Left, screen);
                this.Top = NativeMethods.ConvertPixelToDIU((int)bounds.Top, screen) + 80;//菜单栏60+边界20
                this.Width = Owner.Width;
            }
            Owner.SizeChanged += owner_SizeChanged;
            Owner.LocationChanged += owner_LocationChanged;
            UpdateWindowPosition();
            if (Owner != null)
            {
                Owner.Focus();
            }
        }

        /// <summary>
        /// Unlike UpdateWindowPosition, this has no isFullScreen check, so in full-screen mode a
        /// moved owner also pulls this window to the owner's left edge and 80 below its top.
        /// </summary>
        private void owner_LocationChanged(object sender, EventArgs e)
        {
            var bounds = NativeMethods.GetWindowRect(new System.Windows.Interop.WindowInteropHelper(Owner).Handle);
            var screen = System.Windows.Forms.Screen.FromHandle(this.GetHandle());
            this.Left = NativeMethods.ConvertPixelToDIU((int)bounds.Left, screen);
            this.Top = NativeMethods.ConvertPixelToDIU((int)bounds.Top, screen) + 80;//菜单栏60+边界20
        }

        void owner_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateWindowPosition();
        }

        /// <summary>
        /// 更新遮罩窗口的位置。
        /// </summary>
        public void UpdateWindowPosition()
        {
            // Returns unchanged when there is no owner, and does nothing in full-screen mode.
            if (Owner == null)
            {
                return;
            }
            if (!isFullScreen)
            {
                var bounds = NativeMethods.GetWindowRect(new System.Windows.Interop.WindowInteropHelper(Owner).Handle);
                var screen = System.Windows.Forms.Screen.FromHandle(this.GetHandle());
                this.Left = NativeMethods.ConvertPixelToDIU((int)bounds.Left, screen);
                this.Top = NativeMethods.ConvertPixelToDIU((int)bounds.Top, screen) + 80;//菜单栏60+边界20
            }
        }
        /// <summary>
        /// A WM_SYSCOMMAND carrying SC_MOVE is the request to start moving a window from the system
        /// menu or by its caption.
        /// </summary>
        const int WM_SYSCOMMAND = 0x0112;
        const int SC_MOVE = 0xF010;
        private void BackWindow_SourceInitialized(object sender, EventArgs e)
        {
            // The hook can only be added once the native handle exists, which is why it is added
            // from SourceInitialized rather than in the constructor.
            var windowHandle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            System.Windows.Interop.HwndSource.FromHwnd(windowHandle).AddHook(WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_SYSCOMMAND)
            {
                // The system uses the low four bits of wParam, so they are masked off before
                // comparing with SC_MOVE. Marking the message handled stops default processing, so
                // the window cannot be moved this way, while every other message is left
                // unhandled.
                if ((wParam.ToInt32() & 0xFFF0) == SC_MOVE)
                {
                    handled = true;
                    return IntPtr.Zero;
                }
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
        /// Left empty and not chained to base, so FadeInWindowBase's DragMove never runs and a
        /// click cannot drag this window.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
        }
    }
}
