namespace UsbInfo.Enums
{
    // USB_DEVICE_SPEED as declared in usbspec.h: the Speed byte of
    // USB_NODE_CONNECTION_INFORMATION_EX

    public enum UsbDeviceSpeed
    {
        UsbLowSpeed = 0,
        UsbFullSpeed = 1,
        UsbHighSpeed = 2,
        UsbSuperSpeed = 3
    }
}
