/*
 * Declares the COM types for streams, disc and track metadata, and a controller's event
 * notifications. ISequentialStream and IStream are IUnknown interfaces called by vtable slot.
 * ITrackInfo and IDiskInfo expose read-only metadata, and IDiskInfo.Tracks leads to the track
 * collection. Events arrive through the _ID2DControllerEvents dispinterface, which passes source
 * items, progress details, targets and disc-info collections to a listener. The delegates give
 * four of those events managed handler signatures.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	/// <summary>
	/// Both calls take a byte count cb and report a count back through their final out parameter.
	/// </summary>
	[Guid("0C733A30-2A1C-11CE-ADE5-00AA0044773D")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ISequentialStream
	{
		void RemoteRead(out byte pv, [In] uint cb, out uint pcbRead);

		void RemoteWrite([In] ref byte pv, [In] uint cb, out uint pcbWritten);
	}

	/// <summary>
	/// For COM interop, inheriting ISequentialStream does not put its methods into this interface's
	/// vtable, so IStream repeats them first; removing or reordering them would shift every later
	/// slot and call the wrong native method.
	/// </summary>
	[Guid("0000000C-0000-0000-C000-000000000046")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IStream : ISequentialStream
	{
		void RemoteRead(out byte pv, [In] uint cb, out uint pcbRead);
		void RemoteWrite([In] ref byte pv, [In] uint cb, out uint pcbWritten);
		/// <summary>
		/// None of these methods preserves its signature, so a failing HRESULT is thrown as an
		/// exception; offsets and sizes pass by value as the _LARGE_INTEGER and _ULARGE_INTEGER
		/// structs.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void RemoteSeek([In] _LARGE_INTEGER dlibMove, [In] uint dwOrigin, out _ULARGE_INTEGER plibNewPosition);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void SetSize([In] _ULARGE_INTEGER libNewSize);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void RemoteCopyTo([In][MarshalAs(UnmanagedType.Interface)] IStream pstm, [In] _ULARGE_INTEGER cb, out _ULARGE_INTEGER pcbRead, out _ULARGE_INTEGER pcbWritten);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Commit([In] uint grfCommitFlags);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Revert();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void LockRegion([In] _ULARGE_INTEGER libOffset, [In] _ULARGE_INTEGER cb, [In] uint dwLockType);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void UnlockRegion([In] _ULARGE_INTEGER libOffset, [In] _ULARGE_INTEGER cb, [In] uint dwLockType);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Stat(out tagSTATSTG pstatstg, [In] uint grfStatFlag);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IStream ppstm);
	}

	/// <summary>
	/// Every member is a getter, and the string getters receive BSTRs that the marshaler turns into
	/// managed strings.
	/// </summary>
	[Guid("AA361194-B32F-416E-B503-A5FDDDFE3585")]
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FNonExtensible)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ITrackInfo
	{
		[DispId(1610678272)]
		int Number
		{
			[DispId(1610678272)]
			get;
		}

		[DispId(1610678273)]
		string title
		{
			[DispId(1610678273)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(1610678274)]
		string Artist
		{
			[DispId(1610678274)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
	}

	/// <summary>
	/// String values arrive as BSTRs and numeric ones as 32-bit ints, as on ITrackInfo.
	/// </summary>
	[Guid("7FD89259-2DD2-41BC-9F54-61D595A3D565")]
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FNonExtensible)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IDiskInfo
	{
		[DispId(1610678272)]
		string AlbumName
		{
			[DispId(1610678272)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(1610678273)]
		string AlbumArtist
		{
			[DispId(1610678273)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(1610678274)]
		int AlbumYear
		{
			[DispId(1610678274)]
			get;
		}

		[DispId(1610678275)]
		string AlbumComposer
		{
			[DispId(1610678275)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(1610678276)]
		string AlbumLabel
		{
			[DispId(1610678276)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(1610678277)]
		string AlbumGenre
		{
			[DispId(1610678277)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(1610678278)]
		int AlbumDiscCount
		{
			[DispId(1610678278)]
			get;
		}

		[DispId(1610678279)]
		int AlbumDiscNumber
		{
			[DispId(1610678279)]
			get;
		}

		/// <summary>
		/// Returns the ITrackInfos collection, which can be indexed or enumerated.
		/// </summary>
		[DispId(1610678280)]
		ITrackInfos Tracks
		{
			[DispId(1610678280)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

	/// <summary>
	/// As a pure dispinterface, calls arrive through IDispatch.Invoke and are routed by the DispId
	/// values 1 to 9, not by declaration order, so those ids must stay as they are.
	/// </summary>
	[Guid("D0272041-7C01-4E08-AF0C-6260020598E3")]
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface _ID2DControllerEvents
	{
		/// <summary>
		/// PreserveSig leaves these signatures untranslated, so no hidden HRESULT return is added.
		/// </summary>
		[DispId(1)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnSourceDetected([In] SourceType type, [In] int flags);

		[DispId(2)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnSourceItem([In] [MarshalAs(UnmanagedType.Interface)] D2DSourceItem Item, [In] int finalCount);

		[DispId(3)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnFatalError([In] ErrorCode ErrorCode);

		/// <summary>
		/// The float comes together with an IProgressDetail that exposes the current item, its own
		/// progress and an estimated duration.
		/// </summary>
		[DispId(4)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnProgress([In] float progress, [In] [MarshalAs(UnmanagedType.Interface)] IProgressDetail detail);

		[DispId(5)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnTargetChanged([In] bool added, [In] [MarshalAs(UnmanagedType.Interface)] D2DTarget target);

		[DispId(6)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnMetadataArrival();

		[DispId(7)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnMetadataMismatch([In] [MarshalAs(UnmanagedType.Interface)] IDiskInfos matches);

		[DispId(8)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnMetadataNoMatch();

		[DispId(9)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnMetadataQueryStart();
	}

	/// <summary>
	/// These delegates are hidden from COM, and each mirrors the parameter list of the event method
	/// with the same name, so a managed handler can be attached with a matching signature.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ID2DControllerEvents_OnFatalErrorEventHandler([In] ErrorCode ErrorCode);

	[ComVisible(false)]
	public delegate void _ID2DControllerEvents_OnMetadataMismatchEventHandler([In][MarshalAs(UnmanagedType.Interface)] IDiskInfos matches);

	[ComVisible(false)]
	public delegate void _ID2DControllerEvents_OnMetadataArrivalEventHandler();

	[ComVisible(false)]
	public delegate void _ID2DControllerEvents_OnMetadataNoMatchEventHandler();
}
