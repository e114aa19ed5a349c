using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;

namespace Ellemex.Library.Extensions
{
    public static class ApplicationExtensions
    {
        /// <summary>
        /// The main window of the application's active window: the active window, followed up its
        /// chain of visible owners. Without an active window, the visible window that owns the most
        /// windows. Null for a null application or when no window is visible.
        /// </summary>
        public static Window FindActiveWindow(this Application application)
        {
            if (application == null)
            {
                return null;
            }
            Window result = application.Windows.OfType<Window>().FirstOrDefault(window => window.IsLoaded && window.IsVisible && window.IsActive);
            while (result != null)
            {
                Window owner = result.Owner;
                if (owner == null || !owner.IsVisible)
                {
                    return result;
                }
                result = owner;
            }
            return application.Windows.OfType<Window>()
                              .Where(window => window.IsLoaded && window.IsVisible)
                              .OrderByDescending(window => window.OwnedWindows.Count)
                              .FirstOrDefault();
        }

        /// <summary>
        /// The native handle of <see cref="FindActiveWindow"/>; zero when there is none.
        /// </summary>
        public static IntPtr FindActiveWindowHandle(this Application application)
        {
            Window window = FindActiveWindow(application);
            return window == null ? IntPtr.Zero : new WindowInteropHelper(window).Handle;
        }

        /// <summary>
        /// Whether the application runs in a designer (no resources or services are at hand then).
        /// </summary>
        public static bool IsInDesignMode(this Application application)
        {
            return System.ComponentModel.DesignerProperties.GetIsInDesignMode(new DependencyObject());
        }
    }
}
