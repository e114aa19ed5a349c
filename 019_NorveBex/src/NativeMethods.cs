/*
 * Win32 imports for the system default language and for reading or writing a window's long value.
 * SetLastError lets callers read the error after a failed window call.
 */
using System;
using System.Runtime.InteropServices;

namespace NorveBex
{
    internal static class NativeMethods
    {
        [DllImport("kernel32.dll")]
        internal static extern ushort GetSystemDefaultLangID();

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
    }
}
