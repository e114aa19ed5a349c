/*
 * Unpadded 16-byte layout of four ints for the USB hub connection query, filled in by the hub
 * driver.
 */
using System.Runtime.InteropServices;

namespace UsbInfo.Structures
{
    // USB_NODE_CONNECTION_INFORMATION_EX_V2
    // https://msdn.microsoft.com/en-us/library/windows/hardware/ff543162(v=vs.85).aspx

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct USB_NODE_CONNECTION_INFORMATION_EX_V2
    {
        /// <summary>
        /// Port number on the hub, set by the caller before the query.
        /// </summary>
        public int ConnectionIndex;
        /// <summary>
        /// Holds the record size in bytes, 16 here.
        /// </summary>
        public int Length;
        public int SupportedUsbProtocols;
        public int Flags;
    }

}   //  end of namespace
