namespace UsbInfo.Objects
{
    /// <summary>
    /// A USB host controller, opened by its device path.
    /// </summary>
    public class UsbController
    {
        internal UsbController(string devicePath)
        {
            DevicePath = devicePath;
        }

        public string DevicePath { get; private set; }

        /// <summary>
        /// The controller's root hub, or null when the controller doesn't name one.
        /// </summary>
        public UsbHub GetRootHub()
        {
            // USB_ROOT_HUB_NAME: ULONG ActualLength, then the name.
            byte[] output = UsbNative.Ioctl(DevicePath, UsbNative.IOCTL_USB_GET_ROOT_HUB_NAME, null, 1024);
            string name = UsbNative.ReadName(output, 4);
            return string.IsNullOrEmpty(name) ? null : new UsbHub(@"\\.\" + name);
        }
    }
}
