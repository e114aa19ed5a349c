/*
 * Declares three user32 functions for P/Invoke; the caller supplies the window handles.
 */
using System;
using System.Runtime.InteropServices;

namespace Utilities.Common
{
    /// <summary>
    /// The user32 calls that WPF does not wrap.
    /// </summary>
    public static class WinAPI
    {
        /// <summary>
        /// Gives the system's double-click interval in milliseconds.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetDoubleClickTime();

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        /// <summary>
        /// nCmdShow takes a Win32 SW_ value; the result tells whether the window was visible before
        /// the call, not whether the call worked.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
    }
}
