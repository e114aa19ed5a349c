using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Ellemex.Library.Extensions
{
    public static class WindowExtensions
    {
        /// <summary>
        /// The handle of the window that shows the element; IntPtr.Zero when it is not shown in one.
        /// </summary>
        public static IntPtr GetHandle(this DependencyObject window)
        {
            if (window == null)
            {
                return IntPtr.Zero;
            }
            var source = PresentationSource.FromDependencyObject(window) as HwndSource;
            return source != null ? source.Handle : IntPtr.Zero;
        }

        /// <summary>
        /// Enables or disables mouse and keyboard input to the window (as a modal child does to its
        /// owner). Returns whether the window was disabled before.
        /// </summary>
        public static bool EnableWindow(this Window window, bool enable)
        {
            if (window == null)
            {
                throw new ArgumentNullException("window");
            }
            return NativeEnableWindow(new WindowInteropHelper(window).Handle, enable);
        }

        [DllImport("user32.dll", EntryPoint = "EnableWindow")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeEnableWindow(IntPtr hWnd, [MarshalAs(UnmanagedType.Bool)] bool enable);
    }
}
