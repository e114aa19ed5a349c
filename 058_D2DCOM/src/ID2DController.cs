/*
 * Declares the COM control interface: its methods set the source, enumerate, detect or create
 * targets, and start, pause, resume, restart or cancel transcoding to a single D2DTarget or a
 * D2DTargetContainer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	/// <summary>
	/// With no InterfaceType attribute the interface defaults to dual, so .NET calls it by vtable
	/// slot while script clients use the DispIds through IDispatch.
	/// </summary>
	[Guid("9A6A443E-6C1D-46A1-8B1B-B1E4ED2B1A2F")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
	[ComImport]
	public interface ID2DController
	{
		/// <summary>
		/// PreserveSig is not set, so a failing HRESULT from any method here is raised as an
		/// exception instead of being returned.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(20)]
		void SetAndInitSource([In][MarshalAs(UnmanagedType.Interface)] D2DSource source);

		[DispId(21)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetAndInitSourceWithStream([In][MarshalAs(UnmanagedType.Interface)] IStream stream);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(22)]
		void SetIgnoreSource([In] uint magic);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(23)]
		void Cancel();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(30)]
		void EnumerateTargets([In] TargetType type, [MarshalAs(UnmanagedType.Interface)] out EnumD2DTarget ppenum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(31)]
		void ForceTargetDetection([In] TargetType type);

		[DispId(32)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void CreateLocalFolderTarget([In][MarshalAs(UnmanagedType.BStr)] string DisplayName, [In][MarshalAs(UnmanagedType.BStr)] string Path, [In] bool create, [MarshalAs(UnmanagedType.Interface)] out D2DTarget pptarget);

		/// <summary>
		/// bcData crosses as a raw pointer with no marshaling, so the caller owns the memory it
		/// points to and must keep it valid for the whole call.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(33)]
		void NotifyDeviceArrival([In] IntPtr bcData);

		[DispId(34)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ResetBrowseLocations();

		[DispId(40)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void StartTranscode([In][MarshalAs(UnmanagedType.Interface)] D2DTarget target);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(41)]
		void CancelTranscode();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(44)]
		void StartMultiTranscode([In][MarshalAs(UnmanagedType.Interface)] D2DTargetContainer container);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(50)]
		void RestartOnError([In][MarshalAs(UnmanagedType.Interface)] D2DTarget target);

		[DispId(51)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void RestartOnErrorMulti([In][MarshalAs(UnmanagedType.Interface)] D2DTargetContainer container);

		/// <summary>
		/// Vtable binding follows declaration order, not DispId, so PauseTranscoding stays after
		/// RestartOnErrorMulti although its DispId of 47 is lower; moving it would misroute calls
		/// made from .NET.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(47)]
		void PauseTranscoding();

		[DispId(48)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ResumeTranscoding();

		[DispId(42)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SelectMatch([In][MarshalAs(UnmanagedType.Interface)] IDiskInfo diskInfo);
	}
}
