using System;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.MediaLibrary.Helper.ShellLib
{
    /// <summary>
    /// The shell functions of shell32 and shlwapi that the shell helpers call.
    /// </summary>
    internal static class ShellApi
    {
        /// <summary>
        /// A string the shell returns: a wide string it allocated, an offset into the item id, or
        /// an ANSI string held in place (260 bytes).
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 264)]
        public struct STRRET
        {
            [FieldOffset(0)]
            public UInt32 uType;

            [FieldOffset(4)]
            public IntPtr pOleStr;

            [FieldOffset(4)]
            public UInt32 uOffset;
        }

        [DllImport("shell32.dll")]
        public static extern Int32 SHGetMalloc(out IntPtr hObject);

        [DllImport("shell32.dll")]
        public static extern Int32 SHGetDesktopFolder(out IntPtr ppshf);

        [DllImport("shell32.dll")]
        public static extern Int32 SHBindToParent(IntPtr pidl, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IntPtr ppv, ref IntPtr ppidlLast);

        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern Int32 StrRetToBSTR(ref STRRET pstr, IntPtr pidl, [MarshalAs(UnmanagedType.BStr)] out String pbstr);
    }
}
