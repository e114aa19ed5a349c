using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UsbInfo.Structures;

namespace UsbInfo.Objects
{
    /// <summary>
    /// A USB hub, opened by its device path, with one port per downstream connector.
    /// </summary>
    public class UsbHub
    {
        internal UsbHub(string devicePath)
        {
            DevicePath = devicePath;
        }

        public string DevicePath { get; private set; }

        /// <summary>
        /// The hub's ports (numbered from 1), read from its node information; none when the hub
        /// can't be opened.
        /// </summary>
        public IEnumerable<UsbPort> GetPorts()
        {
            List<UsbPort> ports = new List<UsbPort>();
            int size = Marshal.SizeOf(typeof(UsbNodeInformation));
            byte[] output = UsbNative.Ioctl(DevicePath, UsbNative.IOCTL_USB_GET_NODE_INFORMATION, new byte[size], size);
            if (output == null)
            {
                return ports;
            }

            UsbNodeInformation nodeInformation;
            GCHandle pinned = GCHandle.Alloc(output, GCHandleType.Pinned);
            try
            {
                nodeInformation = (UsbNodeInformation)Marshal.PtrToStructure(pinned.AddrOfPinnedObject(), typeof(UsbNodeInformation));
            }
            finally
            {
                pinned.Free();
            }

            int count = nodeInformation.HubInformation.HubDescriptor.bNumberOfPorts;
            for (int index = 1; index <= count; index++)
            {
                ports.Add(new UsbPort(DevicePath, index));
            }

            return ports;
        }
    }
}
