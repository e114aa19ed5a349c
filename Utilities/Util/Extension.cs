using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;

namespace Utilities.Util
{
    /// <summary>
    /// Window helpers for the licence and advertising calls, which want a native owner window.
    /// </summary>
    public static class Extension
    {
        /// <summary>
        /// The application's active window; else its main window; null when it has no window.
        /// </summary>
        public static Window FindActiveWindow(this Application application)
        {
            if (application == null)
            {
                return null;
            }
            return application.Windows.OfType<Window>().FirstOrDefault(window => window.IsActive) ?? application.MainWindow;
        }

        /// <summary>
        /// The native handle of a window; zero for none or a window not yet shown.
        /// </summary>
        public static IntPtr GetHandle(this Window window)
        {
            return window == null ? IntPtr.Zero : new WindowInteropHelper(window).Handle;
        }
    }
}
