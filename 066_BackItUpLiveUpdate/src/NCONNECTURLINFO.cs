/*
 * Sequential, Unicode-marshaled struct holding one enumUpdateErrorCode for native interop.
 */
using System.Runtime.InteropServices;

namespace BackItUp.LiveUpdate
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct NCONNECTURLINFO
	{
		public enumUpdateErrorCode eErrorCode;
	}
}
