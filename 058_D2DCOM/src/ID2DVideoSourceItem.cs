using System;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	/// <summary>
	/// Video sub-item of an ID2DAggregateSourceItem, returned by GetVideoItem; no member of it is
	/// called. The type library's IID for it is not in the repo, so it is declared without
	/// ComImport and Guid.
	/// </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[TypeLibType(TypeLibTypeFlags.FNonExtensible)]
	public interface ID2DVideoSourceItem
	{
	}
}
