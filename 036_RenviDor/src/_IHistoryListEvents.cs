/*
 * Declares a dispatch event interface with a pre-load notification at DispId 1 and a post-load
 * notification carrying an NB_ERROR_CODE at DispId 2.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

// _IHistoryListEvents
namespace RenviDor
{
	[ComImport, 
	 Guid("58858998-DDF4-4FF2-A94F-30EF5300258E"), 
	 InterfaceType(ComInterfaceType.InterfaceIsIDispatch), 
	 TypeLibType(TypeLibTypeFlags.FDispatchable)]
	public interface _IHistoryListEvents
	{
		[DispId(1)]
		void PreLoadBackups();
		[DispId(2)]
		void PostLoadBackups(NB_ERROR_CODE eResult);
	}
}
