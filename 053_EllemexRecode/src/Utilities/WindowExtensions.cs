using System;
using System.Windows;
using System.Windows.Interop;

namespace Ellemex.Recode.Utilities
{
    public static class WindowExtensions
    {
        /// <summary>
        /// The native handle of a window; zero for none or a window not yet shown.
        /// </summary>
        public static IntPtr GetHandle(this Window window)
        {
            return window == null ? IntPtr.Zero : new WindowInteropHelper(window).Handle;
        }
    }
}
