/*
 * COM source interface with one member, Browse, which takes a parent value aliased to LONG_PTR and
 * a BrowseOptions object and returns a bool.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("0D124B52-DDA6-4DA0-A50B-327AA09D2659")]
	[TypeLibType(TypeLibTypeFlags.FNonExtensible)]
	[ComImport]
	public interface ID2DSource
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool Browse([In][ComAliasName("D2DCOM.LONG_PTR")] int parent, [In][MarshalAs(UnmanagedType.Interface)] BrowseOptions options);
	}
}
