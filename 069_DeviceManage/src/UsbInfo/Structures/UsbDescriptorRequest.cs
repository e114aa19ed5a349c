namespace UsbInfo.Structures
{
    // MSDN defines but does not declare USB_DESCRIPTOR_REQUEST
    // https://msdn.microsoft.com/en-us/library/windows/hardware/ff543586(v=vs.85).aspx

    internal struct UsbDescriptorRequest            // same as: USB_DESCRIPTOR_REQUEST 
    {
        /// <summary>
        /// No StructLayout, so default sequential layout applies; the setup packet follows the port
        /// index directly.
        /// </summary>
        public int ConnectionIndex;
        public UsbSetupPacket SetupPacket;
    }

}   //  end of namespace   
