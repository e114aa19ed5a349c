/*
 * Win32 imports for the SDK's windows: raising a window, asking system parameters such as whether
 * the screen saver runs, reading the screen DPI through a device context, and the cursor position
 * returned as a WPF Point.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Elnolin.Sdk.Controls
{
    /// <summary>
    /// The Win32 calls of the SDK's windows.
    /// </summary>
    internal static class NativeMethods
    {
        internal const uint SPI_GETSCREENSAVERRUNNING = 0x0072;

        /// <summary>
        /// Sequential layout of two ints, matching the Win32 POINT that GetCursorPos fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool BringWindowToTop(IntPtr hWnd);

        /// <summary>
        /// pvParam receives the answer for a query such as SPI_GETSCREENSAVERRUNNING, marshalled as
        /// a Win32 BOOL.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SystemParametersInfo(uint uiAction, uint uiParam, [MarshalAs(UnmanagedType.Bool)] ref bool pvParam, uint fWinIni);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        internal static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        internal static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        [DllImport("user32.dll", EntryPoint = "GetCursorPos")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetCursorPosNative(out POINT lpPoint);

        /// <summary>
        /// The mouse position in screen pixels.
        /// </summary>
        internal static Point GetCursorPos()
        {
            POINT point;
            // The coordinates are not scaled for DPI; DpiHelpers.ConvertPixelToDIU turns each one
            // into device independent units.
            GetCursorPosNative(out point);
            return new Point(point.X, point.Y);
        }
    }
}
