/*
 * Sequential struct for native interop: an integer error code plus two download-size doubles.
 */
using System.Runtime.InteropServices;

namespace BackItUp.LiveUpdate
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct NDOWNLOADEDINFO
	{
		public int lErrorCode;

		public double dDownLoadSize;

		public double dTotalSize;
	}
}
