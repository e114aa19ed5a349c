using System;
using System.Runtime.InteropServices;
using UsbInfo.Enums;
using UsbInfo.Structures;

namespace UsbInfo.Objects
{
    /// <summary>
    /// One port of a hub, read through USB_NODE_CONNECTION_INFORMATION_EX (byte packed: port
    /// index, 18-byte device descriptor, configuration, Speed at 23, DeviceIsHub at 24, address,
    /// open pipes, ConnectionStatus at 31).
    /// </summary>
    public class UsbPort
    {
        private const int ConnectionInformationSize = 512;
        private const int SpeedOffset = 23;
        private const int DeviceIsHubOffset = 24;
        private const int ConnectionStatusOffset = 31;
        private const int DeviceConnected = 1;

        /// <summary>
        /// USB_NODE_CONNECTION_INFORMATION_EX_V2 flag: the device runs at SuperSpeed or higher.
        /// </summary>
        private const int DeviceIsOperatingAtSuperSpeedOrHigher = 0x1;

        /// <summary>
        /// USB 1.1, 2.0 and 3.0, the protocols asked about in the V2 request.
        /// </summary>
        private const int AllUsbProtocols = 0x7;

        private readonly string _hubPath;

        internal UsbPort(string hubPath, int portIndex)
        {
            _hubPath = hubPath;
            PortIndex = portIndex;

            byte[] info = UsbNative.Ioctl(hubPath, UsbNative.IOCTL_USB_GET_NODE_CONNECTION_INFORMATION_EX,
                UsbNative.ConnectionRequest(portIndex, ConnectionInformationSize), ConnectionInformationSize);
            if (info == null)
            {
                return;
            }

            IsDeviceConnected = BitConverter.ToInt32(info, ConnectionStatusOffset) == DeviceConnected;
            IsHub = info[DeviceIsHubOffset] != 0;
            Speed = (UsbDeviceSpeed)info[SpeedOffset];
            RealSpeed = IsDeviceConnected ? ReadRealSpeed() : 0;
        }

        public int PortIndex { get; private set; }

        public bool IsDeviceConnected { get; private set; }

        public bool IsHub { get; private set; }

        /// <summary>
        /// Speed as the hub reports it in the connection information.
        /// </summary>
        public UsbDeviceSpeed Speed { get; private set; }

        /// <summary>
        /// 1 low, 2 full (USB 1.1), 3 high (USB 2.0), 4 SuperSpeed (USB 3.0); 0 with nothing
        /// connected. SuperSpeed is taken from the V2 flags, which older hubs' Speed byte doesn't
        /// show.
        /// </summary>
        public int RealSpeed { get; private set; }

        /// <summary>
        /// The connected device (not a hub), named by its instance id; null when there is none.
        /// </summary>
        public UsbDevice GetDevice()
        {
            if (!IsDeviceConnected || IsHub)
            {
                return null;
            }

            // USB_NODE_CONNECTION_DRIVERKEY_NAME: port index, ActualLength, then the name.
            byte[] output = UsbNative.Ioctl(_hubPath, UsbNative.IOCTL_USB_GET_NODE_CONNECTION_DRIVERKEY_NAME,
                UsbNative.ConnectionRequest(PortIndex, 1024), 1024);
            string driverKey = UsbNative.ReadName(output, 8);
            if (string.IsNullOrEmpty(driverKey))
            {
                return null;
            }

            return new UsbDevice(driverKey, UsbDevice.FindInstanceId(driverKey));
        }

        /// <summary>
        /// The hub connected to this port; null when the port holds no hub.
        /// </summary>
        public UsbHub GetHub()
        {
            if (!IsDeviceConnected || !IsHub)
            {
                return null;
            }

            // USB_NODE_CONNECTION_NAME: port index, ActualLength, then the hub's name.
            byte[] output = UsbNative.Ioctl(_hubPath, UsbNative.IOCTL_USB_GET_NODE_CONNECTION_NAME,
                UsbNative.ConnectionRequest(PortIndex, 1024), 1024);
            string name = UsbNative.ReadName(output, 8);
            return string.IsNullOrEmpty(name) ? null : new UsbHub(@"\\.\" + name);
        }

        private int ReadRealSpeed()
        {
            int speed = (int)Speed + 1;

            var request = new USB_NODE_CONNECTION_INFORMATION_EX_V2
            {
                ConnectionIndex = PortIndex,
                Length = Marshal.SizeOf(typeof(USB_NODE_CONNECTION_INFORMATION_EX_V2)),
                SupportedUsbProtocols = AllUsbProtocols
            };
            byte[] input = new byte[request.Length];
            BitConverter.GetBytes(request.ConnectionIndex).CopyTo(input, 0);
            BitConverter.GetBytes(request.Length).CopyTo(input, 4);
            BitConverter.GetBytes(request.SupportedUsbProtocols).CopyTo(input, 8);

            byte[] output = UsbNative.Ioctl(_hubPath, UsbNative.IOCTL_USB_GET_NODE_CONNECTION_INFORMATION_EX_V2, input, input.Length);
            if (output != null && (BitConverter.ToInt32(output, 12) & DeviceIsOperatingAtSuperSpeedOrHigher) != 0)
            {
                speed = (int)UsbDeviceSpeed.UsbSuperSpeed + 1;
            }

            return speed;
        }
    }
}
