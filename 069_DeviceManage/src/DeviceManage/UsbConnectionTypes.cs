namespace DeviceManage
{
    /// <summary>
    /// Link a device is attached through: USB 1.1/2.0/3.0 or Thunderbolt 1/2/3.
    /// </summary>
    public enum UsbConnectionTypes
    {
        Unknown = 0,
        Usb110,
        Usb200,
        Usb300,
        Tbt100,
        Tbt200,
        Tbt300
    }
}
