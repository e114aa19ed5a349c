/*
 * Wraps user32 and gdi32 calls that read the cursor position, read a window's bounds and move a
 * window, converting between native integer structs and WPF Point and Rect in screen pixels.
 * ConvertDIUtoPixel lets callers turn WPF sizes into those same pixels before comparing or moving.
 * The boolean results of the native calls are not checked.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Ellemex.Framework.UXLibrary.Helper
{
    /// <summary>
    /// Window and cursor calls of the resize border, in screen pixels.
    /// </summary>
    internal static class NativeMethods
    {
        private const int LOGPIXELSX = 88;

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.dll", EntryPoint = "GetCursorPos")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetCursorPosNative(out POINT lpPoint);

        [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetWindowRectNative(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll", EntryPoint = "MoveWindow")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool MoveWindowNative(IntPtr hWnd, int x, int y, int nWidth, int nHeight, [MarshalAs(UnmanagedType.Bool)] bool bRepaint);

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        public static Point GetCursorPos()
        {
            POINT p;
            GetCursorPosNative(out p);
            return new Point(p.X, p.Y);
        }

        public static Rect GetWindowRect(IntPtr hwnd)
        {
            RECT r;
            GetWindowRectNative(hwnd, out r);
            // RECT holds edges while Rect needs a size: Left 100 and Right 400 give a width of
            // 300.
            return new Rect(r.Left, r.Top, r.Right - r.Left, r.Bottom - r.Top);
        }

        public static void MoveWindow(IntPtr hwnd, Rect destination)
        {
            // The casts truncate toward zero, so a Left of 10.7 moves the window to x 10. bRepaint
            // true redraws it at once.
            MoveWindowNative(hwnd, (int)destination.Left, (int)destination.Top, (int)destination.Width, (int)destination.Height, true);
        }

        /// <summary>
        /// Device-independent units (1/96 inch) to pixels at the screen's DPI.
        /// </summary>
        public static double ConvertDIUtoPixel(double value)
        {
            // Device context of the whole screen. It is released in finally, otherwise each call
            // would leak one.
            var hdc = GetDC(IntPtr.Zero);
            try
            {
                // Uses the horizontal DPI only; at 144 DPI a value of 10 gives 10 * 144 / 96 = 15
                // pixels.
                return value * GetDeviceCaps(hdc, LOGPIXELSX) / 96d;
            }
            finally
            {
                ReleaseDC(IntPtr.Zero, hdc);
            }
        }
    }
}
