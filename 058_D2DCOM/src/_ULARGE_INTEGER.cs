using System.Runtime.InteropServices;

namespace D2DCOM
{
	/// <summary>
	/// Unsigned 64-bit value of the Windows ULARGE_INTEGER union: stream sizes and offsets.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	public struct _ULARGE_INTEGER
	{
		public ulong QuadPart;
	}
}
