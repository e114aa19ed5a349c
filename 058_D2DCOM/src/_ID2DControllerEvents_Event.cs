/*
 * Declares the managed delegates and the event interface through which .NET code subscribes to
 * callbacks of the _ID2DControllerEvents COM source interface. Adding a handler to one of these
 * events goes through _ID2DControllerEvents_EventProvider, named in the ComEventInterface
 * attribute. The delegates and the interface are all ComVisible(false), so they stay on the
 * managed side and aren't exposed to COM.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	[ComVisible(false)]
	public delegate void _ID2DControllerEvents_OnSourceDetectedEventHandler([In] SourceType type, [In] int flags);

	/// <summary>
	/// MarshalAs(UnmanagedType.Interface) passes the item, and below the progress detail and
	/// target, as COM interface pointers; [In] marshals each argument one way only, into the
	/// handler.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ID2DControllerEvents_OnSourceItemEventHandler([In][MarshalAs(UnmanagedType.Interface)] D2DSourceItem Item, [In] int finalCount);

	[ComVisible(false)]
	public delegate void _ID2DControllerEvents_OnProgressEventHandler([In] float progress, [In][MarshalAs(UnmanagedType.Interface)] IProgressDetail detail);

	[ComVisible(false)]
	public delegate void _ID2DControllerEvents_OnTargetChangedEventHandler([In] bool added, [In][MarshalAs(UnmanagedType.Interface)] D2DTarget target);

	/// <summary>
	/// Takes no arguments, so the event only signals that it happened.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ID2DControllerEvents_OnMetadataQueryStartEventHandler();

	/// <summary>
	/// Managed event view of the _ID2DControllerEvents source interface, one event per DispId 1 to
	/// 9; _ID2DControllerEvents_EventProvider advises a sink helper per subscription.
	/// </summary>
	[ComEventInterface(typeof(_ID2DControllerEvents), typeof(_ID2DControllerEvents_EventProvider))]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ComVisible(false)]
	public interface _ID2DControllerEvents_Event
	{
		event _ID2DControllerEvents_OnSourceDetectedEventHandler OnSourceDetected;
		event _ID2DControllerEvents_OnSourceItemEventHandler OnSourceItem;
		event _ID2DControllerEvents_OnFatalErrorEventHandler OnFatalError;
		event _ID2DControllerEvents_OnProgressEventHandler OnProgress;
		event _ID2DControllerEvents_OnTargetChangedEventHandler OnTargetChanged;
		event _ID2DControllerEvents_OnMetadataArrivalEventHandler OnMetadataArrival;
		event _ID2DControllerEvents_OnMetadataMismatchEventHandler OnMetadataMismatch;
		event _ID2DControllerEvents_OnMetadataNoMatchEventHandler OnMetadataNoMatch;
		event _ID2DControllerEvents_OnMetadataQueryStartEventHandler OnMetadataQueryStart;
	}
}
