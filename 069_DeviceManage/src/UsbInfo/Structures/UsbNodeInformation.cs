namespace UsbInfo.Structures
{
    // Passed in buffers MUST include USB_NODE_INFORMATION
    // http://msdn.microsoft.com/en-us/library/windows/hardware/FF538925(v=vs.85).aspx

    internal struct UsbNodeInformation          // as declared in Usb.h
    {
        /// <summary>
        /// Field order must match the native layout; the hub information follows the type.
        /// </summary>
        public int NodeType;                    // type as declared in USB.h
        public UsbHubInformation HubInformation;    // hub information
    }
}
