using System;
using System.Runtime.InteropServices;

namespace BackItUp.LiveUpdate
{
	/// <summary>
	/// Sequential Unicode layout describing one available update; the three version and notes
	/// strings are marshaled as wide-character pointers.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct NPRODUCTUPDATEINFO
	{
		/// <summary>
		/// Opaque native pointer, kept raw.
		/// </summary>
		public IntPtr pInfoID;

		public enumProductType eProductType;

		public enumUpdateType eUpdateType;

		[MarshalAs(UnmanagedType.LPWStr)]
		public string szCurrentVersion;

		[MarshalAs(UnmanagedType.LPWStr)]
		public string szNewestVersion;

		[MarshalAs(UnmanagedType.LPWStr)]
		public string szReleaseNotesURL;

		public double dPackageSize;
	}
}
