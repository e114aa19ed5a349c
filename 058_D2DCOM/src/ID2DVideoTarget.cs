using System;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	/// <summary>
	/// Video view of a D2DTarget: the video formats it takes, with the in/out count convention of
	/// GetIconData. The type library's IID for it is not in the repo, so it is declared without
	/// ComImport and Guid.
	/// </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[TypeLibType(TypeLibTypeFlags.FNonExtensible)]
	public interface ID2DVideoTarget
	{
		void GetVideoFormats([In][Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] VideoFormat[] pVideoFormats, [In][Out] ref uint pCount);
	}
}
