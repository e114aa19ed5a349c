/*
 * Two 32-bit halves, low first, of a Win32 FILETIME value.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct _FILETIME
	{
		public uint dwLowDateTime;
		public uint dwHighDateTime;
	}

}
