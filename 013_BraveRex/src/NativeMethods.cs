/*
 * Declares user32 window functions for reading and changing window styles and for bringing another
 * running copy of the program to the front. SwitchToAlreadyRunningInstance is the only caller of
 * the private imports.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace BraveRex
{
    internal static class NativeMethods
    {
        public const int GWL_STYLE = -16;
        public const int WS_SYSMENU = 0x00080000;
        /// <summary>
        /// Win32 show command that restores a minimized window to its earlier size and position.
        /// </summary>
        private const int SW_RESTORE = 9;

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// Brings the main window of another running copy of this program (same process name) to
        /// the front, restoring it when minimized. False when no such window is found.
        /// </summary>
        public static bool SwitchToAlreadyRunningInstance()
        {
            Process current = Process.GetCurrentProcess();
            // Copies are matched by process name only, so any process with the same executable
            // name counts.
            foreach (Process process in Process.GetProcessesByName(current.ProcessName))
            {
                if (process.Id == current.Id)
                {
                    continue;
                }
                IntPtr hWnd = process.MainWindowHandle;
                // Processes that report no main window handle are skipped.
                if (hWnd == IntPtr.Zero)
                {
                    continue;
                }
                if (IsIconic(hWnd))
                {
                    ShowWindow(hWnd, SW_RESTORE);
                }
                // The first other process with a window wins, and the result of
                // SetForegroundWindow is returned unchanged.
                return SetForegroundWindow(hWnd);
            }
            return false;
        }
    }
}
