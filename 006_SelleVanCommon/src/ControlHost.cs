/*
 * Hosts a native child window inside WPF. BuildWindowCore creates a visible "static" window under
 * the parent handle that WPF supplies, sized to the primary screen. DestroyWindowCore destroys
 * that window when WPF tears the host down. Every message that reaches the host's WndProc is
 * passed to WndProcEvent subscribers, and SetSize resizes both the native window and the WPF
 * element.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace SelleVan.Common
{
    public class ControlHost : HwndHost
    {
        #region constant
        internal const int WS_CHILD = 0x40000000;
        internal const int WS_VISIBLE = 0x10000000;
        internal const int LBS_NOTIFY = 0x00000001;
        internal const int HOST_ID = 0x00000002;
        internal const int LISTBOX_ID = 0x00000001;
        internal const int WS_VSCROLL = 0x00200000;
        internal const int WS_BORDER = 0x00800000;
        internal const int SWP_NOMOVE = 0x0002;
        internal const int SWP_NOZORDER = 0x0004;
        #endregion

        #region import
        [DllImport("user32.dll", EntryPoint = "CreateWindowEx", CharSet = CharSet.Unicode)]
        internal static extern IntPtr CreateWindowEx(
            int dwExStyle, 
            string lpszClassName, 
            string lpszWindowName,
            int style, 
            int x, 
            int y, 
            int width, 
            int height,
            IntPtr hwndParent, 
            IntPtr hMenu, 
            IntPtr hInst, 
            [MarshalAs(UnmanagedType.AsAny)] object pvParam);

        [DllImport("user32.dll", EntryPoint = "DestroyWindow", CharSet = CharSet.Unicode)]
        internal static extern bool DestroyWindow(IntPtr hwnd);
        #endregion

        #region event
        public event WndProcHandler WndProcEvent;
        #endregion

        /// <summary>
        /// Before the native window exists Handle is zero, so only the WPF Width and Height change.
        /// Once it exists, SetWindowPos also resizes it, and the flags keep its position and
        /// z-order.
        /// </summary>
        public void SetSize(int width, int height)
        {
            if (Handle != IntPtr.Zero)
            {
                NativeMethods.SetWindowPos(Handle, IntPtr.Zero, 0, 0, width, height, SWP_NOMOVE | SWP_NOZORDER);
            }
            this.Width = width;
            this.Height = height;
        }

        #region override
        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            double width = SystemParameters.PrimaryScreenWidth;
            double height = SystemParameters.PrimaryScreenHeight;

            // For a child window the hMenu argument carries its control identifier, here HOST_ID.
            // The screen size is truncated to whole numbers.
            IntPtr hwnd = CreateWindowEx(0, "static", "", WS_CHILD | WS_VISIBLE, 0, 0, (int)width, (int)height,
                hwndParent.Handle, (IntPtr)HOST_ID, IntPtr.Zero, 0);

            return new HandleRef(this, hwnd);
        }

        protected override IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Subscribers only observe messages: handled is always set to false and zero is
            // returned, so the default processing still runs.
            if (WndProcEvent != null)
                WndProcEvent(hwnd, msg, wParam, lParam);
            handled = false;
            return IntPtr.Zero;
        }

        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            DestroyWindow(hwnd.Handle);
        }
        #endregion
    }
}
