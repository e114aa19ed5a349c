using System;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	/// <summary>
	/// Image view of a D2DTarget: the image formats it takes, with the in/out count convention of
	/// GetIconData. The type library's IID for it is not in the repo, so it is declared without
	/// ComImport and Guid.
	/// </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[TypeLibType(TypeLibTypeFlags.FNonExtensible)]
	public interface ID2DImageTarget
	{
		void GetImageFormats([In][Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] ImageFormat[] pImageFormats, [In][Out] ref uint pCount);
	}
}
