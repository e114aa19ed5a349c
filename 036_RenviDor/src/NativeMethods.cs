/*
 * Declares interop types for native or COM calls: a record with sequential layout whose string
 * fields cross the boundary as BSTRs, and an int-backed set of dialog result codes.
 */
using System;

namespace RenviDor
{
    using System.Runtime.InteropServices;

    // _InstalledBIUInfo

    // NB_DLG_RESULT_OK (0x00000001)

    [
        StructLayout( LayoutKind.Sequential, Pack=4),
        Guid("D465D80B-FC2B-493B-A557-76BF0E0C4F29")
    ]
    public struct _InstalledBIUInfo
    {
        /// <summary>
        /// A 16-bit value at offset zero; with Pack=4, the first BSTR pointer after it starts at
        /// offset 4.
        /// </summary>
        public short  isInstalled;
        /// <summary>
        /// Each string field is marshalled as a BSTR pointer, so field order and count must match
        /// the native layout exactly.
        /// </summary>
        [MarshalAs( UnmanagedType.BStr )] 
        public String  bstrDisplayName;
        [MarshalAs( UnmanagedType.BStr )] 
        public String  bstrVersion;
        [MarshalAs( UnmanagedType.BStr )] 
        public String  bstrInstallLocation;
        [MarshalAs( UnmanagedType.BStr )] 
        public String  bstrProductCode;
        [MarshalAs( UnmanagedType.BStr )] 
        public String  bstrUpgradeCode;
    }

    /// <summary>
    /// Values 1 through 17 are consecutive, and APPLY jumps to 25, so raw integers must be compared
    /// against these exact numbers.
    /// </summary>
    public enum __MIDL___MIDL_itf_ZenraRio_0001_0064_0002 : int
    {
        NB_DLG_RESULT_OK = 1,
        NB_DLG_RESULT_CANCEL = 2,
        NB_DLG_RESULT_ABORT = 3,
        NB_DLG_RESULT_RETRY = 4,
        NB_DLG_RESULT_IGNORE = 5,
        NB_DLG_RESULT_YES = 6,
        NB_DLG_RESULT_NO = 7,
        NB_DLG_RESULT_CLOSE = 8,
        NB_DLG_RESULT_HELP = 9,
        NB_DLG_RESULT_TRYAGAIN = 10,
        NB_DLG_RESULT_CONTINUE = 11,
        NB_DLG_RESULT_YESTOALL = 12,
        NB_DLG_RESULT_PEER_DENY = 13,
        NB_DLG_RESULT_PEER_ACCEPT = 14,
        NB_DLG_RESULT_PEER_ALWAYS_ACCEPT = 15,
        NB_DLG_RESULT_USER_LOGIN_OK = 16,
        NB_DLG_RESULT_USER_LOGIN_CANCEL = 17,
        NB_DLG_RESULT_APPLY = 25
    }
}
