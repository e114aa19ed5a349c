/*
 * Reads the screen DPI once through GDI and uses it to convert pixel sizes to device-independent
 * units; also declares the structs and the user32 call for reading a window's placement.
 */
using System;
using System.Runtime.InteropServices;

namespace CalmeVan.MKL
{
    /// <summary>
    /// Screen DPI, pixel to device-independent unit conversion and the window placement call the
    /// main window uses to size itself and to remember its restored bounds.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// GetDeviceCaps index for horizontal logical pixels per inch.
        /// </summary>
        private const int LOGPIXELSX = 88;

        /// <summary>
        /// Cached DPI; 0 means not yet read, so the first DPI access queries the screen.
        /// </summary>
        private static int dpi;

        /// <summary>
        /// The system DPI (96 at 100 %).
        /// </summary>
        public static int DPI
        {
            get
            {
                if (dpi == 0)
                {
                    // The screen DC is always released, even when GetDeviceCaps throws.
                    IntPtr hdc = GetDC(IntPtr.Zero);
                    try
                    {
                        dpi = GetDeviceCaps(hdc, LOGPIXELSX);
                    }
                    finally
                    {
                        ReleaseDC(IntPtr.Zero, hdc);
                    }
                    // A failed or nonsensical query falls back to 96, so conversions never divide
                    // by zero.
                    if (dpi <= 0)
                    {
                        dpi = 96;
                    }
                }
                return dpi;
            }
        }

        /// <summary>
        /// Pixels to device-independent units (1/96 inch) at the system DPI.
        /// </summary>
        public static double ConvertPixelToDIU(double pixels)
        {
            // At 144 DPI (150 %), 300 pixels give 300 * 96 / 144 = 200 units; at 96 DPI the value
            // is unchanged.
            return pixels * 96.0 / DPI;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct WINDOWPLACEMENT
        {
            public int Length;
            public int Flags;
            public int ShowCmd;
            public POINT MinPosition;
            public POINT MaxPosition;
            public RECT NormalPosition;

            /// <summary>
            /// GetWindowPlacement requires Length to hold the struct size, so callers start from
            /// Default instead of new WINDOWPLACEMENT().
            /// </summary>
            public static WINDOWPLACEMENT Default
            {
                get
                {
                    var result = new WINDOWPLACEMENT();
                    result.Length = Marshal.SizeOf(typeof(WINDOWPLACEMENT));
                    return result;
                }
            }
        }

        /// <summary>
        /// SetLastError keeps the Win32 error for Marshal.GetLastWin32Error when the call returns
        /// false.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
    }
}
