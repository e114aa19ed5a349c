/*
 * Owns a native token handle and closes it with kernel32 CloseHandle on release. Handles of 0 or
 * -1 count as invalid and are not closed.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.InteropServices;

 namespace NativeMethods
{
    internal class SafeTokenHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        /// <summary>
        /// Lets P/Invoke marshalling create instances.
        /// </summary>
        private SafeTokenHandle() : base(true) { }

        internal SafeTokenHandle(IntPtr handle) : base(true)
        {
            SetHandle(handle);
        }

        [DllImport("kernel32.dll",
            CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CloseHandle(IntPtr handle);

        protected override bool ReleaseHandle()
        {
            return CloseHandle(handle);
        }
    }
}
