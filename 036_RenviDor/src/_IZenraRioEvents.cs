/*
 * Declares a dispatch event interface with five methods, DispIds 1 to 5. The COM source calls them
 * to report drive info loading, content totals, import and export job counts, and device
 * discovery.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

// _IZenraRioEvents
namespace RenviDor
{
	[ComImport, 
	 Guid("7F288A57-07FC-4B2D-B24D-0659DCB76DE2"), 
	 InterfaceType(ComInterfaceType.InterfaceIsIDispatch), 
	 TypeLibType(TypeLibTypeFlags.FDispatchable)]
	public interface _IZenraRioEvents
	{
		[DispId(1)]
		void PreLoadDrivesInfo();
		[DispId(2)]
		void PostLoadDrivesInfo(LoadDrivesInfoResult eResult);
		/// <summary>
		/// All four counts are 64-bit signed values, so totals beyond 2^31 are carried without
		/// truncation.
		/// </summary>
		[DispId(3)]
		void UpdateContents(long i64NoOfFiles, long i64TotalSize, long i64TotalFiles, long i64TotalFolders, bool bFinish);
		[DispId(4)]
		void ImportExportJobStatus(long i64SuccessfulFiles, long i64FailedFiles, bool bFinish, [MarshalAs(UnmanagedType.BStr)]string bstrJobFilePath);
		[DispId(5)]
		void UPnPDeviceFound();
	}
}
