/*
 * Describes an image buffer for native interop as a sequentially laid-out struct: a pixel-data
 * pointer plus width, height, stride and left/top offsets.
 */
using System.Runtime.InteropServices;
using System;


namespace ZenroRen
{
	using ImageProcDataType = IntPtr;
	using BYTE = Byte;
	using LONGLONG = Int64;
	using UINT32 = UInt32;
	using INT32 = Int32;

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct ImageData
	{
		public ImageProcDataType data;
		/// <summary>
		/// The size and offset fields are C# ints but are marshalled as unsigned 32-bit values, so
		/// callers must keep them non-negative.
		/// </summary>
		[MarshalAs(UnmanagedType.U4)] public int width;
		[MarshalAs(UnmanagedType.U4)] public int height;
		[MarshalAs(UnmanagedType.U4)] public int stride;
		[MarshalAs(UnmanagedType.U4)] public int left;
		[MarshalAs(UnmanagedType.U4)] public int top;
	}
}
