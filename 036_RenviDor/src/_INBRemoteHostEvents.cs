/*
 * Declares a dispatch event interface for remote host status updates, log messages and dialog
 * requests. The COM source calls each method by its DispId, with arguments matching the delegates
 * in the enums file.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

// _INBRemoteHostEvents
namespace RenviDor
{
	[ComImport, 
	 Guid("B439512E-A960-4305-B8DC-A892DE9CDC08"), 
	 InterfaceType(ComInterfaceType.InterfaceIsIDispatch), 
	 TypeLibType(TypeLibTypeFlags.FDispatchable)]
	public interface _INBRemoteHostEvents
	{
		[DispId(1)]
		void UpdateStatus(NB_REMOTE_HOST_PROPERTY_TYPE eType);
		[DispId(2)]
		void AddLogMsg(
            [MarshalAs(UnmanagedType.BStr)] string bstrLogMsg, 
            [MarshalAs(UnmanagedType.BStr)] string bstrMsgTime, 
            LOG_ICON_TYPE eIconType, 
            uint uResID);
		/// <summary>
		/// pResult is in and out by reference, so a result the implementation writes goes back to
		/// the caller through IDispatch.
		/// </summary>
		[DispId(3)]
		void ShowDialog(
            NB_REMOTE_HOST_PROPERTY_TYPE eType, 
            [MarshalAs(UnmanagedType.Struct)]object variant, 
            [ComAliasName("RenviDor.NB_DLG_RESULT_TYPE")] [In, Out]ref NB_DLG_RESULT_TYPE pResult);
	}
}
