/*
 * Declares a dispatch event interface with a pre-open call at DispId 1 and a post-open call with
 * an NB_ERROR_CODE at DispId 2.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

// _INBJobEvents
namespace RenviDor
{
	[ComImport, 
	 Guid("BC2883B0-2B7A-4C54-B855-6FB837D7E447"), 
	 InterfaceType(ComInterfaceType.InterfaceIsIDispatch), 
	 TypeLibType(TypeLibTypeFlags.FDispatchable)]
	public interface _INBJobEvents
	{
		[DispId(1)]
		void PreOpenBackup();
		[DispId(2)]
		void PostOpenBackup(NB_ERROR_CODE eResult);
	}
}
