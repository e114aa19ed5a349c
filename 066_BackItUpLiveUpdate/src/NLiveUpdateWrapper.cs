/*
 * Owns one native live-update handle and turns the native calls into boolean results for the
 * manager. Init creates the handle with a callback. DownloadConfigFile and GetLiveUpdateProduct
 * then find the update, SetDownloadProduct selects it, and Download or Launch start asynchronous
 * native work. Every call after Init returns false while the handle is zero. The native library
 * reports progress and results through LiveUpdateCallback, which writes into the product stored by
 * SetDownloadProduct, so that product must be set before the download starts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace BackItUp.LiveUpdate
{
	internal class NLiveUpdateWrapper
	{
		/// <summary>
		/// Kept in a field so the delegate handed to native code stays referenced by this object
		/// and is not garbage-collected while the handle can still call it.
		/// </summary>
		private FUNCUPDATECALLBACK fnCallback;

		private IntPtr hMgt = IntPtr.Zero;

		private LiveUpdateProduct curProductInfo;

		private bool isDownloadedSuccess;

		private IList<NPRODUCTUPDATEINFO> allUpdateProduct = new List<NPRODUCTUPDATEINFO>();

		public NLiveUpdateWrapper()
		{
			fnCallback = LiveUpdateCallback;
		}

		/// <summary>
		/// Creates the handle in service or desktop mode. A zero handle or an exception gives
		/// false, and all later handle-based calls then fail.
		/// </summary>
		public bool Init(bool isNTService)
		{
			try
			{
				hMgt = NativeAPI.NLiveUpdate_CreateEx(isNTService, IntPtr.Zero, fnCallback);
				return hMgt != IntPtr.Zero;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
			return false;
		}

		public bool CheckNetwork()
		{
			try
			{
				// The native call returns 0 when the network is usable. Any other value, or an
				// exception, gives false.
				if (NativeAPI.NLiveUpdate_CheckNetwork() == 0)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
			return false;
		}

		public bool DownloadConfigFile()
		{
			try
			{
				if (hMgt != IntPtr.Zero)
				{
					return NativeAPI.NLiveUpdate_DownloadConfigFile(hMgt);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
			return false;
		}

		/// <summary>
		/// Walks products by zero-based index and returns the first application-type one, converted
		/// to a LiveUpdateProduct. Indices whose native read returns nonzero are skipped. Returns
		/// null for a zero handle, zero products, no application product or an exception.
		/// </summary>
		public LiveUpdateProduct GetLiveUpdateProduct()
		{
			try
			{
				if (hMgt != IntPtr.Zero)
				{
					int productCount = NativeAPI.NLiveUpdate_GetUpdateProductsCount(hMgt);
					if (productCount > 0)
					{
						for (int i = 0; i < productCount; i++)
						{
							NPRODUCTUPDATEINFO pProductInfo = default(NPRODUCTUPDATEINFO);
							if (NativeAPI.NLiveUpdate_GetUpdateProductByIndex(hMgt, i, ref pProductInfo) == 0)
							{
								allUpdateProduct.Add(pProductInfo);
								if (pProductInfo.eProductType == enumProductType.enumProductType_App)
								{
									return ConvertItem(pProductInfo);
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
			return null;
		}

		/// <summary>
		/// Stores the product first so that callbacks can update it, then passes its native info
		/// pointer to select it. A zero handle or a zero pointer gives false, and a null product
		/// throws inside the try and also gives false.
		/// </summary>
		public bool SetDownloadProduct(LiveUpdateProduct product)
		{
			if (hMgt == IntPtr.Zero)
			{
				return false;
			}
			curProductInfo = product;
			try
			{
				if (product.InfoPtr != IntPtr.Zero)
				{
					NativeAPI.NLiveUpdate_SetUpdateProduct(hMgt, product.InfoPtr);
					return true;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
			return false;
		}

		public bool Download()
		{
			if (hMgt == IntPtr.Zero)
			{
				return false;
			}
			try
			{
				// Called with bASync true. A zero return means the download started, and the
				// outcome arrives later as ProductDownloaded in LiveUpdateCallback.
				if (NativeAPI.NLiveUpdate_DownloadProductsEx(hMgt, bASync: true) == 0)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
			return false;
		}

		public bool Launch()
		{
			if (hMgt == IntPtr.Zero)
			{
				return false;
			}
			return NativeAPI.NLiveUpdate_LaunchProductsEx(hMgt, bASync: true) == 0;
		}

		/// <summary>
		/// With no handle there is nothing to stop, so it returns true. Otherwise it returns the
		/// native result.
		/// </summary>
		public bool Cancel()
		{
			try
			{
				if (hMgt != IntPtr.Zero)
				{
					return NativeAPI.NLiveUpdate_Cancel(hMgt);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
			return true;
		}

		/// <summary>
		/// Called by native code with a callback type and pointers to type-specific structs.
		/// ConnectUrlFinished and ProductDownloaded treat an error code of 0 or enumHasDownloaded
		/// as success. Only ProductDownloaded pushes the result to the product, which makes the
		/// manager report DownloadEnd. The other types read their struct and ignore it, and every
		/// call returns 0.
		/// </summary>
		public int LiveUpdateCallback(IntPtr pUserData, int lCallBackType, IntPtr pParam1, IntPtr pParam2)
		{
			switch ((enumDownloadCallback)lCallBackType)
			{
			case enumDownloadCallback.enumDownloadCallback_ConnectUrlStart:
			{
				_ = (NCONNECTURLINFO)Marshal.PtrToStructure(pParam1, typeof(NCONNECTURLINFO));
				break;
			}
			case enumDownloadCallback.enumDownloadCallback_ConnectUrlFinished:
			{
				NCONNECTURLINFO connectInfo = (NCONNECTURLINFO)Marshal.PtrToStructure(pParam1, typeof(NCONNECTURLINFO));
				if (connectInfo.eErrorCode != 0 && connectInfo.eErrorCode != enumUpdateErrorCode.enumHasDownloaded)
				{
					isDownloadedSuccess = false;
				}
				else
				{
					isDownloadedSuccess = true;
				}
				break;
			}
			case enumDownloadCallback.enumDownloadCallback_DownloadProgress:
			{
				NDOWNLOADEDINFO downloadInfo = (NDOWNLOADEDINFO)Marshal.PtrToStructure(pParam1, typeof(NDOWNLOADEDINFO));
				// Skipped when the total is zero, to avoid dividing by it. For example, 5 of 12
				// gives 41.67, which the cast to long truncates to 41.
				if (downloadInfo.dTotalSize > 0.0)
				{
					long percent = (long)(downloadInfo.dDownLoadSize / downloadInfo.dTotalSize * 100.0);
					curProductInfo.Progress = percent;
					curProductInfo.DownloadedSize = downloadInfo.dDownLoadSize;
				}
				break;
			}
			case enumDownloadCallback.enumDownloadCallback_ProductDownloaded:
			{
				NDOWNLOADEDINFO downloadedInfo = (NDOWNLOADEDINFO)Marshal.PtrToStructure(pParam1, typeof(NDOWNLOADEDINFO));
				if (downloadedInfo.lErrorCode != 0 && downloadedInfo.lErrorCode != (int)enumUpdateErrorCode.enumHasDownloaded)
				{
					isDownloadedSuccess = false;
				}
				else
				{
					isDownloadedSuccess = true;
				}
				curProductInfo.IsDownloadSuccess = isDownloadedSuccess;
				break;
			}
			case enumDownloadCallback.enumDownloadCallback_ProductStartLaunch:
			{
				_ = (NLAUNCHINFO)Marshal.PtrToStructure(pParam1, typeof(NLAUNCHINFO));
				break;
			}
			case enumDownloadCallback.enumDownloadCallback_ProductLaunched:
			{
				_ = (NLAUNCHINFO)Marshal.PtrToStructure(pParam1, typeof(NLAUNCHINFO));
				break;
			}
			case enumDownloadCallback.enumDownloadCallback_LaunchFinished:
				break;
			}
			return 0;
		}

		/// <summary>
		/// Releases the native handle and then zeroes it, so repeat calls, including from the
		/// finalizer, skip the native release.
		/// </summary>
		public void Destory()
		{
			if (hMgt != IntPtr.Zero)
			{
				NativeAPI.NLiveUpdate_Destory(hMgt);
			}
			hMgt = IntPtr.Zero;
		}

		~NLiveUpdateWrapper()
		{
			Destory();
		}

		/// <summary>
		/// The native call fills two 512-character buffers. A nonzero return gives an empty SID and
		/// leaves userDomain unchanged.
		/// </summary>
		public static string NTGetUserSID(ref string userDomain)
		{
			Trace.WriteLine("NTGetUserSID===");
			StringBuilder sidBuilder = new StringBuilder(512);
			StringBuilder domainBuilder = new StringBuilder(512);
			if (NativeAPI.NLiveUpdate_NTServicesGetCurrentSessionSID(sidBuilder, domainBuilder) == 0)
			{
				string result = sidBuilder.ToString();
				userDomain = domainBuilder.ToString();
				return result;
			}
			return string.Empty;
		}

		public static bool NTLaunchAsUser(string workingDir, string exeFullPath, string cmdLine)
		{
			if (NativeAPI.NLiveUpdate_NTLaunchAsUser(workingDir, exeFullPath, cmdLine) == 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Copies the native fields into a new product. IsSetupPackage is true for a Setup update,
		/// false for a Patch, and stays at its default false for any other type.
		/// </summary>
		private LiveUpdateProduct ConvertItem(NPRODUCTUPDATEINFO info)
		{
			LiveUpdateProduct liveUpdateProduct = new LiveUpdateProduct();
			liveUpdateProduct.PackageSize = info.dPackageSize;
			liveUpdateProduct.ReleaseNotesURL = info.szReleaseNotesURL;
			liveUpdateProduct.NewestVersion = info.szNewestVersion;
			liveUpdateProduct.CurrentVersion = info.szCurrentVersion;
			liveUpdateProduct.InfoPtr = info.pInfoID;
			if (info.eUpdateType == enumUpdateType.enumUpdateType_Setup)
			{
				liveUpdateProduct.IsSetupPackage = true;
			}
			else if (info.eUpdateType == enumUpdateType.enumUpdateType_Patch)
			{
				liveUpdateProduct.IsSetupPackage = false;
			}
			return liveUpdateProduct;
		}
	}
}
