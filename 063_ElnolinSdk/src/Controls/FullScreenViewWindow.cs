/*
 * Window that covers the screen holding the application's main window and disables its owner while
 * open. PseudoMaximize sets its bounds from that screen's pixel rectangle, converted to
 * device-independent units. Loaded maximizes and activates the window and disables the owner.
 * Closing re-enables and activates the owner and raises its native window to the top. A static
 * helper reports whether a screen saver is running.
 */
namespace Elnolin.Sdk.Controls
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media.Animation;
    using Ellemex.Library.Extensions;

    public class FullScreenViewWindow : Window
    {
        public FullScreenViewWindow()
        {
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Runs in the constructor, so Application.Current.MainWindow must already exist.
            this.PseudoMaximize();

            Loaded += this.Window_Loaded;
        }

        private void Window_Loaded(object sender, RoutedEventArgs args)
        {
            if (this.WindowState == WindowState.Normal)
            {
                this.WindowState = WindowState.Maximized;
            }

            this.Activate();
            // Disabling the owner keeps input away from it while this window is open; OnClosing
            // enables it again.
            this.Owner.EnableWindow(false);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            if (this.Owner != null)
            {
                this.Owner.EnableWindow(true);
                this.Owner.Activate();

                var hwndSrc = (HwndSource)PresentationSource.FromDependencyObject(this.Owner);
                if (hwndSrc != null)
                {
                    NativeMethods.BringWindowToTop(hwndSrc.Handle);
                }
            }
        }

        public static bool IsScreensaverRunning()
        {
            var isRunning = false;
            // SystemParametersInfo fills isRunning through the ref argument when queried with
            // SPI_GETSCREENSAVERRUNNING.
            NativeMethods.SystemParametersInfo(NativeMethods.SPI_GETSCREENSAVERRUNNING, 0, ref isRunning, 0);
            return isRunning;
        }

        protected void PseudoMaximize()
        {
            var screenRect = System.Windows.Forms.Screen.FromHandle(Application.Current.MainWindow.GetHandle()).Bounds;
            this.Left = DpiHelpers.ConvertPixelToDIU(screenRect.Left);
            this.Top = DpiHelpers.ConvertPixelToDIU(screenRect.Top);
            this.Width = DpiHelpers.ConvertPixelToDIU(screenRect.Width);
            this.Height = DpiHelpers.ConvertPixelToDIU(screenRect.Height);
        }
    }
}
