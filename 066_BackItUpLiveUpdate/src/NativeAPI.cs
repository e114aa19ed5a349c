/*
 * Declares the stdcall entry points of the native live-update library and the callback signature
 * it uses to report progress. The wrapper treats a 0 return from the int-returning calls as
 * success. Bool parameters and returns are marshalled as one-byte values. Strings for the SID and
 * launch-as-user calls are wide UTF-16, and the SID call writes into caller-supplied StringBuilder
 * buffers.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BackItUp.LiveUpdate
{
	/// <summary>
	/// Native callback signature: user data, a callback type the wrapper reads as
	/// enumDownloadCallback, and two type-specific pointers. The int return goes back to native
	/// code.
	/// </summary>
	public delegate int FUNCUPDATECALLBACK(IntPtr pUserData, int lCallBackType, IntPtr pParam1, IntPtr pParam2);

	public class NativeAPI
	{
		[DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int NLiveUpdate_CheckNetwork();

		[DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr NLiveUpdate_Create(IntPtr pUserData, [MarshalAs(UnmanagedType.FunctionPtr)] FUNCUPDATECALLBACK pCallback);

		/// <summary>
		/// Service-mode flag marshalled as a one-byte bool. The wrapper treats a zero returned
		/// handle as failed initialization.
		/// </summary>
		[DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr NLiveUpdate_CreateEx([MarshalAs(UnmanagedType.I1)] bool bIsNTServices, IntPtr pUserData, [MarshalAs(UnmanagedType.FunctionPtr)] FUNCUPDATECALLBACK pCallback);

		[DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
		[return: MarshalAs(UnmanagedType.I1)]
		public static extern bool NLiveUpdate_DownloadConfigFile(IntPtr hMgt);

		[DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
		[return: MarshalAs(UnmanagedType.I1)]
		public static extern bool NLiveUpdate_Cancel(IntPtr hMgt);

		[DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern void NLiveUpdate_Destory(IntPtr hMgt);

		[DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int NLiveUpdate_GetUpdateProductsCount(IntPtr hMgt);

		/// <summary>
		/// Fills the caller's struct for a zero-based index. The wrapper keeps only entries for
		/// which this returns 0.
		/// </summary>
		[DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int NLiveUpdate_GetUpdateProductByIndex(IntPtr hMgt, int lIndex, ref NPRODUCTUPDATEINFO pProductInfo);

		/// <summary>
		/// Takes the info pointer read from a product entry to choose what the next download
		/// fetches.
		/// </summary>
		[DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int NLiveUpdate_SetUpdateProduct(IntPtr hMgt, IntPtr pInfoID);

		[DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int NLiveUpdate_DownloadProducts(IntPtr hMgt);

		[DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int NLiveUpdate_LaunchProducts(IntPtr hMgt);

		/// <summary>
		/// The wrapper always passes bASync true and reads the download outcome from the callback.
		/// </summary>
		[DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int NLiveUpdate_DownloadProductsEx(IntPtr hMgt, [MarshalAs(UnmanagedType.I1)] bool bASync);

		[DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int NLiveUpdate_LaunchProductsEx(IntPtr hMgt, [MarshalAs(UnmanagedType.I1)] bool bASync);

		/// <summary>
		/// Writes into caller-owned buffers, which the wrapper sizes at 512 characters each. A
		/// return of 0 means the buffers hold a SID and a domain.
		/// </summary>
		[DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int NLiveUpdate_NTServicesGetCurrentSessionSID([MarshalAs(UnmanagedType.LPWStr)] StringBuilder szSID, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder szDomainName);

		[DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int NLiveUpdate_NTLaunchAsUser([MarshalAs(UnmanagedType.LPWStr)] string szWorkingDir, [MarshalAs(UnmanagedType.LPWStr)] string szExeFullPath, [MarshalAs(UnmanagedType.LPWStr)] string szCndLine);
	}
}
