/*
 * A creatable COM class for preferences. It reads and writes VARIANT properties and IUnknown
 * collections selected by enum values, and exposes Save as a separate call. Its DispIds 1 to 5 let
 * late-bound callers reach the same members through IDispatch.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace RenviDor
{
	[ComImport, 
	 TypeLibType(TypeLibTypeFlags.FCanCreate), 
	 ClassInterface(ClassInterfaceType.None), 
	 Guid("899CBC6A-DDEF-44B9-887F-319F149B7B0E")]
	public class PreferencesClass : IPreferences, Preferences
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetProperty([In]NB_PREFERENCES_PROPERTY_TYPE eType);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		public virtual extern void SetProperty([In]NB_PREFERENCES_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)]object vValue);
		/// <summary>
		/// The collection comes back as IUnknown wrapped in object, and must be cast to its COM
		/// interface before use.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object GetCollection(NB_PREFERENCES_COLLECTION_TYPE eType);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		public virtual extern void SetCollection(NB_PREFERENCES_COLLECTION_TYPE eType, [In, MarshalAs(UnmanagedType.IUnknown)]object pCollection);
		/// <summary>
		/// Takes no arguments and returns nothing. A failing HRESULT from the COM side is raised as
		/// an exception, so callers catch it rather than check a result.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(5)]
		public virtual extern void Save();
	}
}
