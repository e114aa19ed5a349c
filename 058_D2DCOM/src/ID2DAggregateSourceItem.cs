/*
 * Describes a COM item that carries metadata and groups audio and video sub-items; each kind has a
 * count method and a getter returning one item by id through an out parameter.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	[TypeLibType(TypeLibTypeFlags.FNonExtensible)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("1CA0FA4B-CC9D-4C95-82B8-E19947CB4837")]
	[ComImport]
	public interface ID2DAggregateSourceItem : ID2DMetadataProvider
	{
		/// <summary>
		/// Redeclared with new so the inherited metadata methods keep the first vtable slots;
		/// removing or reordering them would shift every later call onto the wrong native method.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		new object GetMetadata([In] MetadataId id);

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetMetadata([In] MetadataId id, [In][MarshalAs(UnmanagedType.Struct)] object value);

		[MethodImpl(MethodImplOptions.InternalCall)]
		uint GetAudioItemCount();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetAudioItem([In] uint id, [MarshalAs(UnmanagedType.Interface)] out ID2DAudioSourceItem ppItem);

		[MethodImpl(MethodImplOptions.InternalCall)]
		uint GetVideoItemCount();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetVideoItem([In] uint id, [MarshalAs(UnmanagedType.Interface)] out ID2DVideoSourceItem ppItem);
	}
}
