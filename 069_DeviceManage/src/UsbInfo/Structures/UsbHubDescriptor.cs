/*
 * Hub descriptor laid out byte for byte: the port count and the two-byte characteristics sit at
 * offsets 2 and 3, followed by a fixed 64-byte mask.
 */
using System.Runtime.InteropServices;

namespace UsbInfo.Structures
{
    // USB_HUB_DESCRIPTOR as declared in usbioctl.h (byte packed)

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct UsbHubDescriptor
    {
        public byte bDescriptorLength;
        public byte bDescriptorType;
        public byte bNumberOfPorts;
        public short wHubCharacteristics;
        public byte bPowerOnToPowerGood;
        public byte bHubControlCurrent;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] bRemoveAndPowerMask;
    }
}
