/*
 * Wraps two user32 calls to change or restore entries of a window's system menu. SetItemStatus
 * gets the native handle of a WPF window, fetches its system menu and applies a status to one
 * item. Reset asks Windows to restore the default menu. Both need a window whose native handle
 * already exists, and both swallow any exception.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace BackItUp.Theme
{
    public static class SystemMenu
    {
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr windowHandle, bool isReset);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool EnableMenuItem(IntPtr menuHandle, uint position, uint status);

        /// <summary>
        /// Returns true once the window has a native handle, even if no menu was found or
        /// EnableMenuItem failed, because its return value is ignored. Returns false before the
        /// handle exists or after an exception.
        /// </summary>
        public static bool SetItemStatus(Window window, Item item, Status status)
        {
            bool hasHandle = false;
            try
            {
                IntPtr windowPtr = new WindowInteropHelper(window).Handle;
                // The handle stays zero until the window's native source has been created, so
                // calling this too early does nothing.
                if (windowPtr.ToInt64() != 0)
                {
                    IntPtr menuPtr = GetSystemMenu(windowPtr, false);
                    if (menuPtr.ToInt64() != 0)
                    {
                        // Item and Status are cast straight to uint, so their enum values must be
                        // the raw Win32 menu position and flag values.
                        EnableMenuItem(menuPtr, (uint)item, (uint)status);
                    }
                    hasHandle = true;
                }
            }
            catch (Exception)
            {
            }
            
            return hasHandle;
        }

        public static void Reset(Window window)
        {
            try
            {
                IntPtr windowPtr = new WindowInteropHelper(window).Handle;
                if (windowPtr.ToInt64() != 0)
                {
                    // Passing true tells GetSystemMenu to restore the default system menu, which
                    // undoes earlier SetItemStatus changes.
                    GetSystemMenu(windowPtr, true);
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
