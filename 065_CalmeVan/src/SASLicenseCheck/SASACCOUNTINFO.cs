/*
 * Describes an account record for native interop. It holds a 32-bit UserPoint integer followed by
 * three inline 260-character Unicode strings, all marshalled in declaration order.
 */
using System;
using System.Runtime.InteropServices;


namespace SASLicenseCheck
{

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SASACCOUNTINFO
    {
        [MarshalAs(UnmanagedType.U4)]
        public int UserPoint;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public String Account;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public String Avatar;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public String NickName;
    }

}
