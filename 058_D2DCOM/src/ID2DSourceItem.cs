/*
 * Declares the COM interface behind D2DSourceItemClass: an item reports its name and whether it
 * can be selected, accepts a selection flag and an output name, and returns an ID2DPreview for a
 * window value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("4B66B71A-2A1F-4DD0-9571-7D81FE785492")]
	[TypeLibType(TypeLibTypeFlags.FNonExtensible)]
	[ComImport]
	public interface ID2DSourceItem
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		bool CanSelect(out NonSelectReasons pReason);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Select([In] bool val);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetOutputName([In][MarshalAs(UnmanagedType.BStr)] string Name);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		ID2DPreview GetPreview([In][ComAliasName("D2DCOM.LONG_PTR")] int window);
	}
}
