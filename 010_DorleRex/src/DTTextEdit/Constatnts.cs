/*
 * Holds interop and shared types for the text editor: a font description laid out for native code,
 * an integer rectangle, two delegate types and a two-state progress enum.
 */
using System;

namespace DorleRex.DTTextEdit
{
    /// <summary>
    /// Sequential layout with the Unicode charset keeps field order and string encoding matching
    /// the Win32 LOGFONTW, so the fields must not be reordered.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    public struct LOGFONTW
    {
        public Int32 lfHeight;

        public Int32 lfWidth;

        public Int32 lfEscapement;

        public Int32 lfOrientation;

        public Int32 lfWeight;

        public byte lfItalic;

        public byte lfUnderline;

        public byte lfStrikeOut;

        public byte lfCharSet;

        public byte lfOutPrecision;

        public byte lfClipPrecision;

        public byte lfQuality;

        public byte lfPitchAndFamily;

        /// <summary>
        /// ByValTStr with SizeConst 32 stores the face name inline as a fixed 32-character Unicode
        /// buffer rather than as a pointer.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 32)]
        public string lfFaceName;
    }

    public delegate void AutoIndentHookerHandler(object sender, EventArgs e);

    public struct RectFromNee
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    // progress event
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

    public enum ProgressState 
    {
        Start = 0,
        Complete
    };
}
