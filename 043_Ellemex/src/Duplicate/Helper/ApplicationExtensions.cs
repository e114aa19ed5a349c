using System;
using System.Windows;

namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// The window that should own a new dialog: hands on to the maker's library
    /// (Ellemex.Library.Extensions.ApplicationExtensions).
    /// </summary>
    public static class ApplicationExtensions
    {
        public static Window FindActiveWindow(this Application application)
        {
            return Ellemex.Library.Extensions.ApplicationExtensions.FindActiveWindow(application);
        }

        public static IntPtr FindActiveWindowHandle(this Application application)
        {
            return Ellemex.Library.Extensions.ApplicationExtensions.FindActiveWindowHandle(application);
        }
    }
}
