/*
 * Sends a native show command to the window behind the handle, but skips SW_SHOW when that window
 * is already visible.
 */
using System.Windows;
using DorleRex.Helper;

namespace DorleRex.Dialog
{
    public static class WindowExtensions
    {
        public static void ShowWindow(this DependencyObject window, int cmdShow)
        {
            var hwnd = window.GetHandle();
            if (cmdShow == NativeMethods.SW_SHOW && NativeMethods.IsWindowVisible(hwnd))
                return;

            NativeMethods.ShowWindow(hwnd, cmdShow);
        }
    }
}
