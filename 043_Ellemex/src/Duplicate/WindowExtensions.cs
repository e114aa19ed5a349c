/*
 * Extension methods that act on a WPF Window through its native handle, plus a modal-dialog
 * helper. ShowDialogAsModal uses an active WPF window as the owner when there is one. Otherwise it
 * falls back to an active native window handle, which it makes owner and parent and disables while
 * the dialog is open.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Ellemex.Duplicate.Controls;
using Ellemex.Duplicate.Helper;

namespace Ellemex.Duplicate
{
    public static partial class WindowExtensions
    {
        public static bool EnableWindow(this Window window, bool enable)
        {
            return NativeMethods.EnableWindow(window.GetHandle(), enable);
        }

        public static bool IsWindowEnabled(this Window window)
        {
            return NativeMethods.IsWindowEnabled(window.GetHandle());
        }

        /// <summary>
        /// Returns null for a null dialog, and otherwise returns ShowDialog's result.
        /// </summary>
        public static bool? ShowDialogAsModal(this Window dialog)
        {
            if (dialog == null)
                return null;

            bool? result = null;
                     
            dialog.Owner = Application.Current.FindActiveWindow();
            if (dialog.Owner != null)
                result = dialog.ShowDialog();
            else
            {
                // Only a handle, not a Window, was found, so WPF ownership alone cannot block
                // input to it. That window is disabled during ShowDialog and re-enabled
                // afterwards.
                var hWnd = Application.Current.FindActiveWindowHandle();
                if (IntPtr.Zero != hWnd)
                {
                    NativeMethods.SetForegroundWindow(hWnd);

                    // Set ownership to force modality
                    WindowInteropHelper helper = new WindowInteropHelper(dialog) { Owner = hWnd };
                    NativeMethods.SetParent(helper.Handle, hWnd);
                    NativeMethods.EnableWindow(hWnd, false);

                    result = dialog.ShowDialog();

                    NativeMethods.EnableWindow(hWnd, true);
                }
                else
                {
                    result = dialog.ShowDialog();
                }
                    
            }
            return result;
        }
    }
}
