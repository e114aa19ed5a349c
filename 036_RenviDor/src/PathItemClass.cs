/*
 * A creatable COM class for a single path item, read and written one property at a time by an
 * NB_PATH_ITEM_PROPERTY value, with each value passed as a VARIANT.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace RenviDor
{
	[ComImport, 
	 Guid("672ADEC9-A4E4-4B3D-AEA0-272D23172B17"), 
	 TypeLibType(TypeLibTypeFlags.FCanCreate), 
	 ClassInterface(ClassInterfaceType.None)]
	public class PathItemClass : IPathItem, PathItem
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetProperty([In]NB_PATH_ITEM_PROPERTY eType);
		/// <summary>
		/// The boxed value must convert to a VARIANT type the COM side accepts for that property; a
		/// failing HRESULT surfaces as an exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		public virtual extern void SetProperty([In]NB_PATH_ITEM_PROPERTY eType, [In, MarshalAs(UnmanagedType.Struct)]object vValue);
	}
}
