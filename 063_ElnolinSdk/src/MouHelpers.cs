#define CODE_ANALYSIS

using Ellemex.Framework.MediaLibrary.Helper;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Elnolin.Sdk {

	/// <summary>
	/// Provides helpers for calling methods exposed by native Manual Update (MOU) library
	/// </summary>
	public static class MouHelpers {

		#region Delegates for native entry points //------------------------------

		/// <summary>
		/// Performs MOU update checking for an active patch
		/// </summary>
		/// <param name="genName">Name of ELNOLIN generation</param>
		/// <param name="productID">Identifier of ELNOLIN product</param>
		/// <param name="AppID">Identifier of a specific application within the ELNOLIN product</param>
		/// <param name="AppVersion">Version of the application</param>
		/// <param name="appName">Name of the application</param>
		/// <returns>MOU state code</returns>
		[return: MarshalAs(UnmanagedType.I4)]
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
		private delegate int _CheckUpdate4App([MarshalAs(UnmanagedType.LPWStr)] string genName,
			int productID, int AppID,
			[MarshalAs(UnmanagedType.LPWStr)] string AppVersion,
			[MarshalAs(UnmanagedType.LPWStr)] string appName);

		/// <summary>
		/// Initializes MOU library
		/// </summary>
		private delegate void _Init();

		/// <summary>
		/// Un-initializes MOU library
		/// </summary>
		private delegate void _UnInit();


		#endregion //-------------------------------------------------------------

		/// <summary>
		/// Performs initialization of MOU (Manual Update) library
		/// </summary>
		public static void Init(IntPtr module) {
			// A missing Init export is skipped silently, so a library without it still gets
			// checked.
			_Init init = (_Init)Invoke(module, "Init", typeof(_Init));
			if (init == null) return;

			init();
		}


		/// <summary>
		/// Performs un-initialization of MOU (Manual Update) library
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Un")]
		public static void UnInit(IntPtr module) {
			// A missing UnInit export is skipped silently.
			_UnInit unInit = (_UnInit)Invoke(module, "UnInit", typeof(_UnInit));
			if (unInit == null) return;

			unInit();
		}

		/// <summary>
		/// Returns null rather than throwing when the export is absent, so callers must test the
		/// result before calling it.
		/// </summary>
		private static Delegate Invoke(IntPtr hModule, string APIName, Type t) {
			IntPtr pAddressOfFunctionToCall = NativeMethods.GetProcAddress(hModule, APIName);
			if (pAddressOfFunctionToCall == IntPtr.Zero) {
				return null;
			}
			return Marshal.GetDelegateForFunctionPointer(pAddressOfFunctionToCall, t);
		}


		/// <summary>
		/// Checks manually on updates for the application using direct native MOU.DLL call
		/// </summary>
		/// <remarks>
		/// If we are NOT able to gather infromation we will return TRUE (in the case if we have Internet problems)
		/// </remarks>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public static bool MouCheckUpdate(string genName, int productId, int appId, string appVersion, string appName) {
			// Any path that never sets this, such as a missing CheckUpdate4App export, reports the
			// application as up to date.
			bool isUptoDate = true;

			try {
				// Load MOU.dll library
				IntPtr hModule = NativeMethods.LoadLibrary("mou.dll");
				// If mou.dll cannot be loaded, the application is treated as up to date and no
				// native call is made.
				if (hModule == IntPtr.Zero) {
					return true;
				}

				// Initialize
				Init(hModule);

				// Check 4 updates
				_CheckUpdate4App checkUpdate = (_CheckUpdate4App)Invoke(hModule, "CheckUpdate4App", typeof(_CheckUpdate4App));
				if (checkUpdate != null) {
					// The state code comes straight from the native library; strings are passed as
					// UTF-16 pointers, as declared on the delegate.
					int state = checkUpdate(genName, productId, appId, appVersion, appName);
					switch (state) {
						// Only states 0, 2 and 4 count as up to date; every other code, including
						// unknown ones, means an update is pending.
						case 0:
						case 2:
						case 4:
							isUptoDate = true;
							break;
						default:
							isUptoDate = false;
							break;
					}
				}

				// Un-initialize
				UnInit(hModule);

			}
			catch (Exception ex){
			  // !!! NOT SUPPOSED TO BREAK //
				MHStackTrace.Instance.Trace(ex);
				// Failures must not reach the caller, so any exception is traced and read as up to
				// date.
				return true;
			}

			return isUptoDate;
		}

	}

}
