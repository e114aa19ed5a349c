using System.Runtime.InteropServices;

namespace D2DCOM
{
	/// <summary>
	/// Signed 64-bit value of the Windows LARGE_INTEGER union, as IStream.RemoteSeek takes it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	public struct _LARGE_INTEGER
	{
		public long QuadPart;
	}
}
