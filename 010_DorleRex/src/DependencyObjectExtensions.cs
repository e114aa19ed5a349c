using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace DorleRex
{
    /// <summary>
    /// Window and visual-tree helpers: the native handle of a window, the nearest ancestor of a type,
    /// the application's active window, and enabling a window through Win32.
    /// </summary>
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// The handle of the window that shows this object; IntPtr.Zero while it has none.
        /// </summary>
        public static IntPtr GetHandle(this DependencyObject window)
        {
            if (window == null)
                return IntPtr.Zero;
            HwndSource hwndSrc = PresentationSource.FromDependencyObject(window) as HwndSource;
            return hwndSrc != null ? hwndSrc.Handle : IntPtr.Zero;
        }

        /// <summary>
        /// The nearest ancestor of type T, walking the visual tree (the logical tree for
        /// non-visuals), starting from the parent.
        /// </summary>
        public static T TryFindAncestor<T>(this DependencyObject item) where T : DependencyObject
        {
            while (item != null)
            {
                item = item is Visual ? VisualTreeHelper.GetParent(item) : LogicalTreeHelper.GetParent(item);
                T found = item as T;
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The application's active WPF window; null when none of its windows is active.
        /// </summary>
        public static Window FindActiveWindow(this Application application)
        {
            return application.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
        }

        /// <summary>
        /// The active native window of the calling thread, which may be a window that WPF doesn't
        /// own; IntPtr.Zero when there is none.
        /// </summary>
        public static IntPtr FindActiveWindowHandle(this Application application)
        {
            return NativeMethods.GetActiveWindow();
        }

        public static void EnableWindow(this Window window, bool enable)
        {
            NativeMethods.EnableWindow(window.GetHandle(), enable);
        }
    }
}
