/*
 * Wraps the SetupAPI and kernel32 calls used to find USB host controllers and hubs and to query
 * hub ports. Device sets come from the SetupDi functions, and each set must be released with
 * SetupDiDestroyDeviceInfoList. Hub queries go through Ioctl, which opens the device path, sends
 * one request and closes it again, so no handle outlives a call. ConnectionRequest builds the
 * input for per-port requests, and ReadName pulls the text out of name replies.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using UsbInfo.Structures;

namespace UsbInfo.Objects
{
    /// <summary>
    /// SetupAPI and USB hub IOCTL calls behind the UsbInfo objects.
    /// </summary>
    internal static class UsbNative
    {
        internal static readonly Guid GuidDevinterfaceUsbHostController = new Guid("3ABF6F2D-71C4-462A-8A92-1E6861E6AF27");

        /// <summary>
        /// Flags for SetupDiGetClassDevs, combined with OR: present devices only, all setup
        /// classes, and interface classes instead of setup classes.
        /// </summary>
        internal const int DIGCF_PRESENT = 0x02;
        internal const int DIGCF_ALLCLASSES = 0x04;
        internal const int DIGCF_DEVICEINTERFACE = 0x10;
        /// <summary>
        /// Property code for SetupDiGetDeviceRegistryProperty that asks for the device's driver
        /// key.
        /// </summary>
        internal const int SPDRP_DRIVER = 0x09;

        internal const int IOCTL_USB_GET_ROOT_HUB_NAME = 0x220408;
        internal const int IOCTL_USB_GET_NODE_INFORMATION = 0x220408;
        internal const int IOCTL_USB_GET_NODE_CONNECTION_NAME = 0x220414;
        internal const int IOCTL_USB_GET_NODE_CONNECTION_DRIVERKEY_NAME = 0x220420;
        internal const int IOCTL_USB_GET_NODE_CONNECTION_INFORMATION_EX = 0x220448;
        internal const int IOCTL_USB_GET_NODE_CONNECTION_INFORMATION_EX_V2 = 0x22045C;

        private const uint GENERIC_WRITE = 0x40000000;
        private const int FILE_SHARE_WRITE = 0x2;
        private const int OPEN_EXISTING = 3;
        /// <summary>
        /// CreateFile's failure value, which is compared with the returned handle instead of
        /// IntPtr.Zero.
        /// </summary>
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr SetupDiGetClassDevs(ref Guid classGuid, string enumerator, IntPtr hwndParent, int flags);

        /// <summary>
        /// Takes the class GUID as a pointer so that IntPtr.Zero can be passed, which SetupAPI
        /// accepts together with DIGCF_ALLCLASSES.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr SetupDiGetClassDevs(IntPtr classGuid, string enumerator, IntPtr hwndParent, int flags);

        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern bool SetupDiEnumDeviceInterfaces(IntPtr deviceInfoSet, IntPtr deviceInfoData, ref Guid interfaceClassGuid, int memberIndex, ref SpDeviceInterfaceData deviceInterfaceData);

        /// <summary>
        /// With a zero size and no buffer the call fails but fills requiredSize, the size a second
        /// call needs.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr deviceInfoSet, ref SpDeviceInterfaceData deviceInterfaceData, IntPtr deviceInterfaceDetailData, int deviceInterfaceDetailDataSize, ref int requiredSize, ref SpDevinfoData deviceInfoData);

        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern bool SetupDiEnumDeviceInfo(IntPtr deviceInfoSet, int memberIndex, ref SpDevinfoData deviceInfoData);

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool SetupDiGetDeviceRegistryProperty(IntPtr deviceInfoSet, ref SpDevinfoData deviceInfoData, int property, ref int propertyRegDataType, IntPtr propertyBuffer, int propertyBufferSize, ref int requiredSize);

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool SetupDiGetDeviceInstanceId(IntPtr deviceInfoSet, ref SpDevinfoData deviceInfoData, StringBuilder deviceInstanceId, int deviceInstanceIdSize, out int requiredSize);

        /// <summary>
        /// Releases a set returned by either SetupDiGetClassDevs overload; each set needs exactly
        /// one call.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr CreateFile(string fileName, uint desiredAccess, int shareMode, IntPtr securityAttributes, int creationDisposition, int flags, IntPtr template);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(IntPtr device, int ioControlCode, IntPtr inBuffer, int inBufferSize, IntPtr outBuffer, int outBufferSize, out int bytesReturned, IntPtr overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// Opens the device path, sends the request with the input buffer (copied in place) and
        /// returns the output buffer, or null when the device can't be opened or refuses.
        /// </summary>
        internal static byte[] Ioctl(string devicePath, int ioControlCode, byte[] input, int outputSize)
        {
            // The handle is opened per call with write access and shared write, and closed in the
            // finally block; a failed open returns before any memory is allocated, so the finally
            // block never sees an unallocated buffer.
            IntPtr handle = CreateFile(devicePath, GENERIC_WRITE, FILE_SHARE_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
            if (handle == INVALID_HANDLE_VALUE)
            {
                return null;
            }

            // One buffer serves as both input and output, so it must fit the larger of the two: an
            // outputSize of 10 with a 4-byte input gives 10 bytes.
            int size = Math.Max(outputSize, input == null ? 0 : input.Length);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                // AllocHGlobal memory is not zeroed, so the bytes past the input are zero-filled;
                // with a 4-byte input in 10 bytes, bytes 4 to 9 are 0.
                for (int i = 0; i < size; i++)
                {
                    Marshal.WriteByte(buffer, i, input != null && i < input.Length ? input[i] : (byte)0);
                }

                int returned;
                // Only the input length is announced as input size, while the whole buffer is
                // offered for output.
                if (!DeviceIoControl(handle, ioControlCode, buffer, input == null ? 0 : input.Length, buffer, size, out returned, IntPtr.Zero))
                {
                    return null;
                }

                // The whole buffer is returned, not just the bytes reported back, so an unused
                // tail keeps input bytes or zeros.
                byte[] output = new byte[size];
                Marshal.Copy(buffer, output, 0, size);
                return output;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
                CloseHandle(handle);
            }
        }

        /// <summary>
        /// A name the hub IOCTLs return as UTF-16 text from the given offset, ending at the first
        /// NUL.
        /// </summary>
        internal static string ReadName(byte[] buffer, int offset)
        {
            // Also null when the offset reaches or passes the end, such as offset 4 of a 4-byte
            // buffer.
            if (buffer == null || buffer.Length <= offset)
            {
                return null;
            }

            // Decodes everything after the offset; the NUL search then cuts off whatever follows
            // the name in a fixed-size reply.
            string name = Encoding.Unicode.GetString(buffer, offset, buffer.Length - offset);
            int end = name.IndexOf('\0');
            // Without a NUL, the whole decoded tail is returned.
            return end >= 0 ? name.Substring(0, end) : name;
        }

        /// <summary>
        /// Input buffer holding the port index in its first four bytes.
        /// </summary>
        internal static byte[] ConnectionRequest(int portIndex, int size)
        {
            // size must be at least 4 or CopyTo throws; the index is written in the machine's byte
            // order, and later bytes stay zero.
            byte[] input = new byte[size];
            BitConverter.GetBytes(portIndex).CopyTo(input, 0);
            return input;
        }
    }
}
