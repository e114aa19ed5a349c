/*
 * Mirrors the SetupAPI device information record that identifies one enumerated device.
 */
using System;
using System.Runtime.InteropServices;

namespace UsbInfo.Structures
{
    // used by SetupDiEnumDeviceInfo()

    [StructLayout(LayoutKind.Sequential)]
    internal struct SpDevinfoData
    {
        /// <summary>
        /// Set to the marshalled struct size before calling SetupAPI.
        /// </summary>
        public Int32 cbSize;
        public Guid ClassGuid;
        public Int32 DevInst;
        public IntPtr Reserved;
    }

}   //  end of namespace
