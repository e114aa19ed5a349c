/*
 * Describes a COM audio item with metadata, a settable AudioFormat and a read-write Bitrate; the
 * metadata methods are repeated from ID2DMetadataProvider so they keep their slots ahead of the
 * audio members.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	[TypeLibType(TypeLibTypeFlags.FNonExtensible)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("805448B6-475E-4244-BC96-3BE58A873C59")]
	[ComImport]
	public interface ID2DAudioSourceItem : ID2DMetadataProvider
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		new object GetMetadata([In] MetadataId id);

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetMetadata([In] MetadataId id, [In][MarshalAs(UnmanagedType.Struct)] object value);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetAudioFormat([In] AudioFormat format);

		[DispId(1610743809)]
		uint Bitrate
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
	}
}
