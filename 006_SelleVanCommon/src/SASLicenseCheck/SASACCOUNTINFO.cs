/*
 * Account record with a fixed native layout: an unsigned 32-bit point count and three Unicode
 * strings in inline buffers.
 */
using System.Runtime.InteropServices;
using SASLicenseCheck;
using SelleVan.Common;

namespace SASLicenseCheck
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SASACCOUNTINFO
    {
        [MarshalAs(UnmanagedType.U4)]
        public int UserPoint;

        /// <summary>
        /// 260 two-byte characters make 520 bytes per string, so the struct is 4 + 3 × 520 = 1564
        /// bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string Account;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string Avatar;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string NickName;
    }
}
