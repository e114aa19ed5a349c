using System;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	/// <summary>
	/// Preview of a source item, returned by ID2DSourceItem.GetPreview; no member of it is called.
	/// The type library's IID for it is not in the repo, so it is declared without ComImport and
	/// Guid.
	/// </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[TypeLibType(TypeLibTypeFlags.FNonExtensible)]
	public interface ID2DPreview
	{
	}
}
