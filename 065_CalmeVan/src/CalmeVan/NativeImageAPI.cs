/*
 * Declares native entry points: an image routine in ImageFramework.dll and the desktop-window
 * handle getter from user32.
 */
using System;
using System.Runtime.InteropServices;
using CalroRix;
using System.Runtime.InteropServices.ComTypes;

namespace CalmeVan
{
    public static class NativeImageAPI
    {
        /// <summary>
        /// Sends source path, target path and parameter text as UTF-16 pointers; the returned int
        /// is defined by the native library.
        /// </summary>
        [DllImport("ImageFramework.dll", CharSet = CharSet.Unicode)]
        public static extern int DoImage([In, MarshalAs(UnmanagedType.LPWStr)] string sourceImage, [In, MarshalAs(UnmanagedType.LPWStr)] string targetImage, [In, MarshalAs(UnmanagedType.LPWStr)] string param);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetDesktopWindow();
    }
}
