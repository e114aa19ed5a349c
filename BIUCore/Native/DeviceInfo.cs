using System.Runtime.InteropServices;

namespace BIUCore.Native
{
    /// <summary>
    /// An optical recorder as the disc engine lists it: its name and drive letter.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DeviceInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string Name;

        public char Drive;
    }
}
