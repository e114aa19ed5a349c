using System.Runtime.InteropServices;

namespace BackItUp.Infrastructure.UPnP
{
    /// <summary>
    /// A device that NUPnPScan.dll reports to the scan callback. szShareName lists the device's
    /// shares separated by '?'.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct NUPnPDeviceInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szFriendlyName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szIP;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string szShareName;
    }
}
