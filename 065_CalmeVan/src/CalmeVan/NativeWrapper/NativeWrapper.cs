/*
 * Declares Unicode, sequentially laid out structs for exchanging sign-in tokens and user profile
 * data with native code. Each string is an inline fixed-size character array, so every field's
 * order and size must match the native layout exactly.
 */
using System;
using AlmeLin;
using System.Runtime.InteropServices;

namespace CalmeVan.NativeWrapper
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct TOKEN
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string access_token;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string refresh_token;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct Token
    {
        /// <summary>
        /// 1024 + 16 gives 1040 characters per buffer, which is larger than TOKEN's 1024.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024 + 16)]
        public string szToken;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024 + 16)]
        public string szRefreshToken;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct USERINFO
    {
        /// <summary>
        /// An Int32 with no MarshalAs uses default 4-byte marshalling and sits ahead of the five
        /// 260-character strings.
        /// </summary>
        public Int32 point;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260 * 1)]
        public string user_id;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260 * 1)]
        public string user_name;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260 * 1)]
        public string nick_name;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260 * 1)]
        public string account;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260 * 1)]
        public string avatar;
    }
}
