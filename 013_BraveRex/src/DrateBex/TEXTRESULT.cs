/*
 * Lays out, for native interop, a box as four 32-bit bounds followed by an inline 260-character
 * UTF-16 text buffer.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace DrateBex
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct TEXTRESULT
	{
		[MarshalAs(UnmanagedType.U4)]
		public int left;

		[MarshalAs(UnmanagedType.U4)]
		public int top;

		[MarshalAs(UnmanagedType.U4)]
		public int width;

		[MarshalAs(UnmanagedType.U4)]
		public int height;

		/// <summary>
		/// Takes a fixed 520 bytes; at most 259 characters fit before the terminating null.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public String szText;
	}
}
