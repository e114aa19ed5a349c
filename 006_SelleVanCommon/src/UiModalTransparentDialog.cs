/*
 * Runs an async operation while a nearly invisible window, owned by the main window, is shown
 * modally over it, so the main window cannot take input meanwhile. A continuation closes the
 * overlay when the operation ends, and an optional timer polls a predicate to close it early.
 * After ShowDialog returns, the main window is raised, and the call yields the operation's result
 * or the force-close value.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace SelleVan.Common
{
    /// <summary>
    /// 文件对话框拉起时，为主窗口临时蒙一层几乎完全透明的模态遮罩，
    /// 遮罩结束后把主窗口提到前台。
    /// </summary>
    internal static class UiModalTransparentDialog
    {
        /// <summary>
        /// A value of zero is HWND_TOP, the top of the z-order, for SetWindowPos.
        /// </summary>
        private static readonly IntPtr HWND_TOP = new IntPtr(0);
        private const uint SWP_NOSIZE        = 0x0001;
        private const uint SWP_NOMOVE        = 0x0002;
        private const uint SWP_SHOWWINDOW    = 0x0040;
        private const uint SWP_NOACTIVATE    = 0x0010;

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter,
            int X, int Y, int cx, int cy, uint uFlags);

        /// <summary>
        /// With no force-close predicate the overlay stays until the operation itself completes.
        /// </summary>
        internal static Task<T> RunWithModalOverlayAsync<T>(Func<Task<T>> operation)
        {
            return RunWithModalOverlayAsync(operation, null, default(T));
        }

        /// <summary>
        /// 遮罩至少已出现 2s、operation 尚未结束且 shouldForceClose 返回 true 时强制关闭遮罩窗，并返回 forceCloseResult。
        /// </summary>
        internal static async Task<T> RunWithModalOverlayAsync<T>(
            Func<Task<T>> operation,
            Func<bool> shouldForceClose,
            T forceCloseResult)
        {
            var main = Application.Current?.MainWindow;
            // Without a main window there is nothing to cover, so the operation simply runs and is
            // awaited.
            if (main == null)
                return await operation();

            var overlay = CreateOverlay(main);
            var task = operation();
            // An operation that has already completed never shows the overlay.
            if (task.IsCompleted)
                return await task;

            // Runs however the operation ends, including faults, and closes the overlay on its own
            // dispatcher thread.
            task.ContinueWith(
                _ =>
                {
                    try
                    {
                        overlay.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try { if (overlay.IsVisible) overlay.Close(); } catch { }
                        }));
                    }
                    catch { }
                });

            bool forcedClose = false;
            DispatcherTimer timer = null;
            if (shouldForceClose != null)
            {
                var sw = Stopwatch.StartNew();
                // Ticks every 300 ms at Background priority on the overlay's dispatcher, so the
                // predicate and the Close run on the UI thread.
                timer = new DispatcherTimer(DispatcherPriority.Background, overlay.Dispatcher)
                {
                    Interval = TimeSpan.FromMilliseconds(300)
                };
                timer.Tick += (s, e) =>
                {
                    if (task.IsCompleted)
                    {
                        timer.Stop();
                        return;
                    }

                    // 2 s grace period: a tick at 1.8 s returns, while a tick at 2.1 s asks the
                    // predicate.
                    if (sw.ElapsedMilliseconds < 2000)
                        return;
                    bool need;
                    try
                    {
                        need = shouldForceClose();
                    }
                    catch { need = false; }
                    if (!need)
                        return;

                    // After a forced close the operation keeps running, and its eventual result is
                    // never awaited here.
                    forcedClose = true;
                    timer.Stop();
                    try
                    {
                        if (overlay.IsVisible)
                            overlay.Close();
                    }
                    catch { }
                };
                timer.Start();
            }

            // Blocks in a nested message loop until the continuation or the timer closes the
            // overlay.
            overlay.ShowDialog();
            TryBringMainWindowToFront(main);
            if (timer != null)
                timer.Stop();
            if (forcedClose)
                return forceCloseResult;
            // Awaiting rethrows any exception from the operation.
            return await task;
        }

        private static Window CreateOverlay(Window main)
        {
            // WPF requires WindowStyle.None when AllowsTransparency is true; with Owner set to
            // main, the overlay stays above the main window and closes with it.
            var overlay = new Window
            {
                WindowStyle            = WindowStyle.None,
                ResizeMode             = ResizeMode.NoResize,
                ShowInTaskbar          = false,
                AllowsTransparency     = true,
                Opacity                = 0.01,                // 近乎全透明
                Background             = Brushes.Transparent,
                IsHitTestVisible       = true,                // 拦截遮罩下的所有点击
                Focusable              = false,
                ShowActivated          = false,
                Topmost                = false,
                Owner                  = main
            };
            SyncBounds(overlay, main);
            // Keeps the overlay over the main window while the main window moves or resizes.
            main.LocationChanged += (s, e) => SyncBounds(overlay, main);
            main.SizeChanged     += (s, e) => SyncBounds(overlay, main);
            return overlay;
        }

        private static void SyncBounds(Window overlay, Window main)
        {
            try
            {
                // Leaves the bounds unchanged while the main window is minimized, so the overlay
                // does not take its minimized geometry.
                if (main.WindowState == WindowState.Minimized)
                    return;
                overlay.Left   = main.Left;
                overlay.Top    = main.Top;
                overlay.Width  = main.ActualWidth;
                overlay.Height = main.ActualHeight;
            }
            catch { }
        }

        /// <summary>
        /// 遮罩关闭后，将主窗提到前台。
        /// </summary>
        private static void TryBringMainWindowToFront(Window main)
        {
            try
            {
                if (main == null)
                    return;
                if (!main.IsVisible)
                    return;
                if (main.WindowState == WindowState.Minimized)
                    return;

                var hwnd = new WindowInteropHelper(main).Handle;
                if (hwnd == IntPtr.Zero)
                    return;
                // With NOMOVE and NOSIZE, this call changes only the z-order and shows the window
                // without activating it; Activate and Focus then give it input focus.
                SetWindowPos(
                    hwnd,
                    HWND_TOP,
                    0, 0, 0, 0,
                    SWP_NOMOVE | SWP_NOSIZE | SWP_SHOWWINDOW | SWP_NOACTIVATE);

                main.Activate();
                main.Focus();
            }
            catch
            {
            }
        }
    }
}
