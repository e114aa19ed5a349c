using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Windows;

namespace BraveRex
{
    /// <summary>
    /// Extension method to WPF's Application class.
    /// </summary>
    public static class ApplicationExtensions
    {
        /// <summary>
        /// Reports design mode when this assembly was loaded from outside the folder of the
        /// assembly that defines the Application type. A null application gives false.
        /// </summary>
        public static bool IsInDesignMode(this Application self)
        {
            if (self == null)
                return false;
            var appPath = Path.GetDirectoryName(self.GetType().Assembly.Location);
            var asmPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return !asmPath.StartsWith(appPath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets the main active window.
        /// <para>
        /// This method responds to the key question: What is the main window that is associated
        /// to the application that currently has the keyboard focus?
        /// </para>
        /// </summary>
        /// <param name="self">The instance of the running <see cref="System.Windows.Application"/>.</param>
        /// <returns>
        /// The instance of <see cref="System.Windows.Window"/> that is considered the main active
        /// window.
        /// </returns>
        public static Window FindActiveWindow(this Application self)
        {
            if (self != null)
            {
                // Starts from the active window and climbs the Owner chain to the highest visible
                // owner, so an active dialog owned by the visible main window yields the main
                // window.
                var q = from window in self.Windows.OfType<Window>()
                        where window.IsLoaded && window.IsVisible && window.IsActive
                        select window;
                if (q != null)
                {
                    var result = q.FirstOrDefault();
                    while (result != null)
                    {
                        var owner = result.Owner;
                        if (owner == null || !owner.IsVisible)
                        {
                            return result;
                        }
                        result = owner;
                    }
                }
                // Used when no window is active, for example when the app lacks focus. It picks
                // the visible window that owns the most windows.
                var win = (from window in self.Windows.OfType<Window>() where window.IsLoaded && window.IsVisible orderby window.OwnedWindows.Count descending select window).FirstOrDefault();
                if (win != null)
                    return win;
                else
                    return (from window in self.Windows.OfType<Window>() where window.IsLoaded && window.IsVisible orderby window.OwnedWindows.Count descending select window).FirstOrDefault();
            }
            // Also returned when the application is null.
            return null;
        }
    }
}
