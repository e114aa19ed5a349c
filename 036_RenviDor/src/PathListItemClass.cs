/*
 * A creatable COM class for a path list item. Scalar properties are reached through GetProperty
 * and SetProperty as VARIANTs. Collections are reached through GetCollection and SetCollection as
 * IUnknown pointers, each selected by an enum value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace RenviDor
{
	[ComImport, 
	 Guid("D840AA4E-9DD8-44F6-A9F7-12B3DF90DB5C"), 
	 TypeLibType(TypeLibTypeFlags.FCanCreate), 
	 ClassInterface(ClassInterfaceType.None)]
	public class PathListItemClass : IPathListItem, PathListItem
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetProperty([In]NB_PATHLIST_ITEM_PROPERTY eType);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		public virtual extern void SetProperty([In]NB_PATHLIST_ITEM_PROPERTY eType, [In, MarshalAs(UnmanagedType.Struct)]object vValue);
		/// <summary>
		/// Returns an IUnknown wrapped as object; cast it to the collection interface that fits the
		/// requested enum value.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object GetCollection([In]NB_PATHLIST_ITEM_COLLECTION eType);
		/// <summary>
		/// The collection is handed across as an IUnknown, so any COM object exposing IUnknown is
		/// accepted here and the COM side decides what it needs.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		public virtual extern void SetCollection([In]NB_PATHLIST_ITEM_COLLECTION eType, [In, MarshalAs(UnmanagedType.IUnknown)]object pCollection);
	}
}
