/*
 * Fixed 264-byte buffer for a shell STRRET: a 4-byte uType tag at offset 0, then 260 payload
 * bytes.
 */
using System.Runtime.InteropServices;

namespace Ellemex.Framework.Toolkit.ShellLib
{
    [StructLayout(LayoutKind.Explicit, Size = 264)]
    public struct STRRET
    {
        [FieldOffset(0)]
        public uint uType;

        [FieldOffset(4)]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 260)]
        public byte[] cStr;
    }
}
