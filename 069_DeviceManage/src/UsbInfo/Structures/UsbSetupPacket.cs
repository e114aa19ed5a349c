namespace UsbInfo.Structures
{
    // see Usbiodef.h, Usb100.h
    //  msdn.microsoft.com/en-us/library/windows/hardware/ff543506(v=vs.85).aspx

    internal struct UsbSetupPacket                  // as declared in USB100.h
    {
        /// <summary>
        /// Byte and short widths follow the eight-byte native setup packet; changing a type shifts
        /// later fields.
        /// </summary>
        public byte bmRequest;
        public byte bRequest;
        public short wValue;
        public short wIndex;
        public short wLength;
    }

}   //  end of namespace
