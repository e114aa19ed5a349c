/*
 * A creatable COM class for a file backup item. Each property or collection is chosen by an enum
 * value, and the call goes into the COM object, with property values carried as VARIANTs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace RenviDor
{
	[ComImport, Guid("E31D6331-724C-4791-995A-2695B9D012AB"), 
	 TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None)]
	public class OldDataFileBackupItemClass : IFileBackupItem, OldDataFileBackupItem
	{
		/// <summary>
		/// The enum value picks the property. The result comes back as a VARIANT unmarshalled to a
		/// boxed object, so callers must cast it to the type that property holds.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetProperty([In]NB_FILEBACKUPITEM_PROPERTY_TYPE eType);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		public virtual extern void SetProperty([In]NB_FILEBACKUPITEM_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)]object vValue);
		/// <summary>
		/// Returns a raw IUnknown wrapped as object, which callers cast to the collection's COM
		/// interface before use.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object GetCollection([In]NB_FILEBACKUPITEM_COLLECTION_TYPE eType);
	}
}
