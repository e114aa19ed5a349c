/*
 * Stretches a fade-in window across the main window's screen and hooks its Win32 window procedure
 * to change how system commands behave. Move requests and non-client double-clicks are swallowed.
 * Minimize is redirected to the main window, and restore closes the owning full-screen playback
 * window. Close stops the active playback, closes that owner and shuts the application down. The
 * width comes from the screen bounds in pixels converted to device-independent units, and the
 * height is capped once layout has produced it.
 */
using System;
using System.Windows;
using System.ComponentModel.Composition;
using Ellemex.Library.Extensions;
using System.Windows.Interop;
using System.Windows.Forms;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Controls;
using System.ComponentModel.Design;

namespace Elnolin.Views
{
    public partial class FullScreenPlaybackTitleBar : FadeInWindow
    {
        #region Windows Messages

        private const int WM_SYSCOMMAND = 0x112;
        private const int SC_RESTORE = 0xF120;   // Restore window
        private const int SC_MINIMIZE = 0xF020;  // Minimize window
        private const int SC_MOVE = 0xF010;      // Move window
        private const int SC_CLOSE = 0xF060;     // Close window
        private const int VK_LMENU = 0xA4;
        private const int WM_NCLBUTTONDBLCLK = 0xA3;

        #endregion

        public FullScreenPlaybackTitleBar()
        {
            InitializeComponent();

            SourceInitialized += this.FullScreenPlaybackTitleBar_SourceInitialized;

            // ActualHeight is only known after layout, so the cap is applied once the window has loaded.
            this.Loaded += (s, e) => this.MaxHeight = this.ActualHeight;
            // Screen bounds are physical pixels, which is why the width is converted before being
            // assigned to a WPF size.
            var rect = Screen.FromHandle(App.Current.MainWindow.GetHandle()).Bounds;
            this.Left = 0;
            this.Top = 0;
            this.Width = rect.Width.ConvertPixelToDIU();
            this.WindowState = WindowState.Maximized;

            this.Focusable = false;
        }

        #region Window procedure

        /// <summary>
        /// The hook can only be attached once the native window handle exists, which is why this
        /// waits for SourceInitialized rather than running in the constructor.
        /// </summary>
        private void FullScreenPlaybackTitleBar_SourceInitialized(object sender, EventArgs e)
        {
            var wih = new WindowInteropHelper(this);
            var hwndSource = HwndSource.FromHwnd(wih.Handle);
            hwndSource.AddHook(this.WndProc);
        }

        /// <summary>
        /// The return value is IntPtr.Zero in every case; whether a message is consumed depends
        /// only on handled, and messages left unhandled go on to default processing.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            switch (msg)
            {
                case VK_LMENU:
                    int iMouseUp = (int)wParam;
                    if (iMouseUp == 2 || iMouseUp == 3)
                    {
                        handled = true;
                    }
                    break;
                case WM_NCLBUTTONDBLCLK:
                    // Ignore double click
                    handled = true;
                    break;
                case WM_SYSCOMMAND:
                    // Windows uses the low four bits of a system-command wParam internally, so
                    // they are masked off before comparing; for example 0xF012 becomes 0xF010,
                    // which matches SC_MOVE.
                    int command = wParam.ToInt32() & 0xfff0;
                    if (command == SC_MOVE)
                    {
                        // Ignore window move
                        handled = true;
                    }
                    else if (command == SC_MINIMIZE)
                    {
                        // minimize main window not compact window
                        handled = true;
                        App.Current.MainWindow.WindowState = WindowState.Minimized;
                    }
                    else if (command == SC_RESTORE)
                    {
                        handled = true;
                        // If the owner is not a FullScreenPlaybackWindow, restore is still
                        // swallowed and nothing else happens.
                        if (this.Owner is FullScreenPlaybackWindow window)
                        {
                            window.Close();
                        }
                    }
                    else if (command == SC_CLOSE)
                    {
                        // The null-conditional chain skips the stop when there is no view model or
                        // no active controller; handled stays false here, so the close command
                        // also reaches default processing after the shutdown request.
                        var viewModel = CompositionHelper.Default.Container.GetExportedValue<ViewModels.MainViewModel>();
                        viewModel?.ActivePlaybackController?.Stop();
                        if (this.Owner is FullScreenPlaybackWindow fullScreenPlaybackWindow)
                        {
                            fullScreenPlaybackWindow.Close();
                        }
                        if (System.Windows.Application.Current != null)
                        {
                            System.Windows.Application.Current.Shutdown();
                        }
                    }
                    else if (wParam.ToInt32() == 0xF093 || 
                            wParam.ToInt32() == 0xF100)
                    {
                        // These two checks compare the unmasked wParam, so only these exact values
                        // are swallowed.
                        handled = true;
                    }
                    break;
            }
            return IntPtr.Zero;
        }

        #endregion
    }
}
