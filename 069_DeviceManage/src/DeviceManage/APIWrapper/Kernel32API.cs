/*
 * P/Invoke declarations, with their constants and structs, for reading volume details, setting a
 * folder's custom icon through the shell, and registering a window for USB device-interface
 * notifications.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DeviceManage.APIWrapper
{
    /// <summary>
    /// Windows calls used by the part: volume information, folder icon settings and USB
    /// device-interface notifications.
    /// </summary>
    public static class Kernel32API
    {
        /// <summary>
        /// dwMask bit telling SHGetSetFolderCustomSettings to use the icon file and icon index
        /// fields.
        /// </summary>
        public const uint FCSM_ICONFILE = 0x00000010;

        /// <summary>
        /// dbcc_devicetype value for a device-interface filter.
        /// </summary>
        public const int DBT_DEVTYP_DEVICEINTERFACE = 0x00000005;

        /// <summary>
        /// RegisterDeviceNotification flag: the recipient is a window handle, so notices arrive as
        /// window messages.
        /// </summary>
        public const int DEVICE_NOTIFY_WINDOW_HANDLE = 0x00000000;

        /// <summary>
        /// GUID_DEVINTERFACE_USB_DEVICE
        /// </summary>
        public static readonly Guid Guid_DevinterfaceUSBDevice = new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED");

        /// <summary>
        /// Field order and types must match the native SHFOLDERCUSTOMSETTINGS, and dwSize must be
        /// set to the marshaled size before the call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct LPSHFOLDERCUSTOMSETTINGS
        {
            public uint dwSize;
            public uint dwMask;
            public IntPtr pvid;
            public string pszWebViewTemplate;
            public uint cchWebViewTemplate;
            public string pszWebViewTemplateVersion;
            public string pszInfoTip;
            public uint cchInfoTip;
            public IntPtr pclsid;
            public uint dwFlags;
            public string pszIconFile;
            public uint cchIconFile;
            public int iIconIndex;
            public string pszLogo;
            public uint cchLogo;
        }

        /// <summary>
        /// Filter passed to RegisterDeviceNotification: dbcc_size must be the marshaled size, and
        /// the name is stored inline as up to 255 characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.U1, SizeConst = 16)]
            public byte[] dbcc_classguid;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
            public string dbcc_name;
        }

        /// <summary>
        /// Buffer sizes are counted in characters; when the call returns false, the Win32 error is
        /// available through Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool GetVolumeInformation(string rootPathName, StringBuilder volumeNameBuffer, uint volumeNameSize,
            out uint volumeSerialNumber, out uint maximumComponentLength, out uint fileSystemFlags, StringBuilder fileSystemNameBuffer, uint fileSystemNameSize);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern uint SHGetSetFolderCustomSettings(ref LPSHFOLDERCUSTOMSETTINGS pfcs, string pszPath, uint dwReadWrite);

        /// <summary>
        /// notificationFilter points to a marshaled DEV_BROADCAST_DEVICEINTERFACE; the handle
        /// returned here is the one UnregisterDeviceNotification takes.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr RegisterDeviceNotification(IntPtr recipient, IntPtr notificationFilter, int flags);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnregisterDeviceNotification(IntPtr handle);
    }
}
