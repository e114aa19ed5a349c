using System;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	/// <summary>
	/// The Windows STATSTG record that IStream.Stat fills: name, kind, size, times, mode and class
	/// of the stream.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	public struct tagSTATSTG
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pwcsName;
		public uint type;
		public _ULARGE_INTEGER cbSize;
		public _FILETIME mtime;
		public _FILETIME ctime;
		public _FILETIME atime;
		public uint grfMode;
		public uint grfLocksSupported;
		public Guid clsid;
		public uint grfStateBits;
		public uint reserved;
	}
}
