/*
 * Output buffer for the storage device-number query: three Int32 fields in native order.
 */
using System;
using System.Runtime.InteropServices;

namespace UsbInfo.Structures
{
    // partial declaration for the IOCTL_STORAGE_GET_DEVICE_NUMBER IOCTL
    [StructLayout( LayoutKind.Sequential )]
    internal struct StorageDeviceNumber
    {
        /// <summary>
        /// Holds the device-type code as the driver reports it.
        /// </summary>
        public Int32 DeviceType;
        public Int32 DeviceNumber;
        public Int32 PartitionNumber;
    }
}
