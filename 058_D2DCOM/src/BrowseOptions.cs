using System;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	/// <summary>
	/// Options passed to ID2DSource.Browse and ID2DTarget.Browse; no member of it is called. The
	/// type library's IID for it is not in the repo, so it is declared without ComImport and Guid.
	/// </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[TypeLibType(TypeLibTypeFlags.FNonExtensible)]
	public interface BrowseOptions
	{
	}
}
