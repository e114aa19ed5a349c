/*
 * Exposes a COM source object to .NET: creating D2DSourceClass with new activates the COM class
 * registered under its Guid, and Browse is forwarded to that object's ID2DSource implementation.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	[Guid("4B79C83B-CE77-4117-B54A-D56FD531056C")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ComImport]
	[ClassInterface(ClassInterfaceType.None)]
	public class D2DSourceClass : ID2DSource, D2DSource
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool Browse([In][ComAliasName("D2DCOM.LONG_PTR")] int parent, [In][MarshalAs(UnmanagedType.Interface)] BrowseOptions options);
	}
}
