/*
 * Types exchanged with native code: sequential Unicode struct layouts for a text result, three
 * tag/value pairs, the same pairs with a file name, and image info with a native handle, plus
 * screen and button enums. Sequential layout places fields in declaration order, so order, types
 * and string sizes must match the native side exactly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using Ellemex.License;


namespace BraveRex
{
    /// <summary>
    /// Explicit numbers: Scene is 0, Face is 1, Text is 2.
    /// </summary>
    public enum TagType
    {
        Scene = 0,
        Face = 1,
        Text = 2
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct TEXTRESULT
    {
        /// <summary>
        /// U4 marshals the Int32 as an unsigned 32-bit value of the same 4 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public Int32 left;
        [MarshalAs(UnmanagedType.U4)]
        public Int32 top;
        [MarshalAs(UnmanagedType.U4)]
        public Int32 width;
        [MarshalAs(UnmanagedType.U4)]
        public Int32 height;
        /// <summary>
        /// ByValTStr with SizeConst 260 is an inline buffer of 260 UTF-16 characters (520 bytes),
        /// so longer text is truncated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szText;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct AITAG
    {  
        /// <summary>
        /// Without MarshalAs these marshal as plain 4-byte ints, giving a 24-byte struct laid out
        /// like the first six fields of BATCHAITAG.
        /// </summary>
        public Int32 tag1;
        public Int32 value1;
        public Int32 tag2;
        public Int32 value2;
        public Int32 tag3;
        public Int32 value3;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct BATCHAITAG
    {
        [MarshalAs(UnmanagedType.U4)]
        public Int32 tag1;
        [MarshalAs(UnmanagedType.U4)]
        public Int32 value1;
        [MarshalAs(UnmanagedType.U4)]
        public Int32 tag2;
        [MarshalAs(UnmanagedType.U4)]
        public Int32 value2;
        [MarshalAs(UnmanagedType.U4)]
        public Int32 tag3;
        [MarshalAs(UnmanagedType.U4)]
        public Int32 value3;
        /// <summary>
        /// With the 520-byte name, the struct totals 24 + 520 = 544 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szFileName;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct  PHOTOINFO
    {
        [MarshalAs(UnmanagedType.U4)]
        public int cols;
        [MarshalAs(UnmanagedType.U4)]
        public int rows;
        [MarshalAs(UnmanagedType.U4)]
        public int step;
        [MarshalAs(UnmanagedType.U4)]
        public int channel;
        /// <summary>
        /// IntPtr is pointer-sized, so the struct is 20 bytes in a 32-bit process and 24 bytes in a
        /// 64-bit one, after aligning the handle to offset 16.
        /// </summary>
        public IntPtr handle;
    }

    public enum Screens
    {
        Welcome1 = 0,
        /// <summary>
        /// Welcome is an alias of Welcome1 (0). Welcome2 continues the count at 1.
        /// </summary>
        Welcome = Welcome1,
        Welcome2,
        FolderSelected,
        AddFolder,
        Scanning1,
        Scanning2,
        TagsView,
        Result,
        B2BAdvertisement,
    }

    /// <summary>
    /// Implicitly numbered from None = 0 to OkCancel = 6.
    /// </summary>
    public enum MessageBoxButtons { None, Yes, No, YesNo, Ok, Cancel, OkCancel };
}
