namespace UsbInfo.Structures
{
    // The hub information structure returned by GetUsbHubInformation().
    // 
    // MSDN: Passed in buffers MUST include USB_HUB_DESCRIPTOR	
    // http://msdn.microsoft.com/en-us/library/windows/hardware/ff539882(v=vs.85).aspx
    // https://msdn.microsoft.com/en-us/library/windows/hardware/ff539703(v=vs.85).aspx

    internal struct UsbHubInformation
    {
        /// <summary>
        /// Field order mirrors the native structure, so the descriptor must come first and its size
        /// matters.
        /// </summary>
        public UsbHubDescriptor HubDescriptor;      // descriptor as declared in usb.h
        /// <summary>
        /// Read as one byte rather than a .NET bool, so nonzero means bus powered.
        /// </summary>
        public byte HubIsBusPowered;                // boolean
    }
}
