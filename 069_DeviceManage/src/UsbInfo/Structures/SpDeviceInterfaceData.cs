/*
 * Mirrors the SetupAPI device interface record in native field order.
 */
using System;
using System.Runtime.InteropServices;

namespace UsbInfo.Structures
{
    // returned by SetupDiEnumDeviceInterfaces

    [StructLayout(LayoutKind.Sequential)]
    internal struct SpDeviceInterfaceData
    {
        public Int32 cbSize;
        public Guid InterfaceClassGuid;
        public Int32 Flags;
        /// <summary>
        /// Pointer-sized, so the struct size set in cbSize differs between 32- and 64-bit
        /// processes.
        /// </summary>
        public IntPtr Reserved;
    }

}   //  end of namespace
