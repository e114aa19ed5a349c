using System;
using System.Runtime.InteropServices;

namespace Ellemex.MediaLibrary
{
    /// <summary>
    /// The window call of the image provider (the desktop's DPI).
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("user32.dll")]
        internal static extern IntPtr GetDesktopWindow();
    }
}
