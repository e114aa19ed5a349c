/*
 * Declares sequential, Unicode-marshalled value types that mirror native structures: account
 * details, one subtitle line with its translation and timing, a translation request, and a pair of
 * online service tokens. Each string field is marshalled inline as a fixed-length UTF-16 array
 * (ByValTStr), so the managed layout matches the native struct exactly. A string longer than its
 * array is cut to SizeConst minus one characters, which leaves room for the terminator.
 */
using System;
using System.Runtime.InteropServices;

using GUID = System.Guid;
using LCID = System.Int32;
using SYSKIND = System.Int32;
using BYTE = System.Byte;

namespace SASLicenseCheck
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SASACCOUNTINFO
    {
        /// <summary>
        /// Marshalled as an unsigned 32-bit value but declared int, so a native value above
        /// int.MaxValue reads back as negative.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public int UserPoint;           // 账户积分
        /// <summary>
        /// SizeConst 260 with CharSet.Unicode takes 260 UTF-16 chars, 520 bytes, in the native
        /// layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string Account;         // 账户账号
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string Avatar;          // 账户头像URL
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string NickName;        // 账户昵称
    };

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SUBTITLEINFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 500)]
        public string subtitle;         // 字幕内容
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 500)]
        public string translate;        // 翻译内容
        [MarshalAs(UnmanagedType.I8)]
        public Int64 begin_time;        // 字幕起始时间
        [MarshalAs(UnmanagedType.I8)]
        public Int64 end_time;          // 字幕终止时间
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string sn;               // 每条字幕获取的Sn
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string corpus_no;        // 翻译Sn
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct TRANSLATEREQUESTBODY
    {
        /// <summary>
        /// Only the pointer value is marshalled, not the text behind it, so that buffer must stay
        /// valid for the native call and is freed by whoever allocated it; length travels with it
        /// because the struct carries no size for it otherwise.
        /// </summary>
        public IntPtr Body_Input;                           // 翻译请求字符
        public int length;                                  // 长度
        /// <summary>
        /// SizeConst 10 allows at most nine characters plus the terminator, which is enough for a
        /// code such as zh-CN.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
        public string Body_LangFrom;                        // 原文语言
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
        public string Body_LangTo;                          // 译文语言
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct Token
    {
        /// <summary>
        /// Each token field holds 1040 UTF-16 characters, so one Token takes 4160 bytes natively.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1040)]
        public string szToken;				// 在线云验证服务token
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1040)]
        public string szRefreshToken;			// 在线云验证服务refresh token
    };

}
