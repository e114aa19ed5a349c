/*
 * Base COM interface for reading and writing metadata values keyed by MetadataId; the aggregate
 * and audio item interfaces repeat both methods first to keep this slot order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("E24BA76D-C536-4289-95A8-737767D719E2")]
	[TypeLibType(TypeLibTypeFlags.FNonExtensible)]
	[ComImport]
	public interface ID2DMetadataProvider
	{
		/// <summary>
		/// UnmanagedType.Struct marshals the object as a VARIANT in both directions.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetMetadata([In] MetadataId id);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetMetadata([In] MetadataId id, [In][MarshalAs(UnmanagedType.Struct)] object value);
	}
}
