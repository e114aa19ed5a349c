/*
 * Declares managed entry points into the native LicenseWrap.dll through P/Invoke. Each call passes
 * an application id straight to native code and returns that library's answer unchanged. The class
 * holds no state and adds no logic of its own.
 */
using System.Runtime.InteropServices;

namespace TorsaLia
{
	[StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
	public class EllemexLicenseWrap
    {
		/// <summary>
		/// Both arguments default to -1, so calling License_Check() with no arguments passes -1 for
		/// each.
		/// </summary>
		[DllImport("LicenseWrap.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		internal static extern bool License_Check(int appId = -1, int limitationId = -1);

		/// <summary>
		/// By default a C# bool parameter or return value is marshaled as a 4-byte Win32 BOOL, so
		/// the native functions returning bool need to use that width.
		/// </summary>
		[DllImport("LicenseWrap.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		internal static extern bool License_CheckUpdate(int appId, bool bForceUpdate);

		[DllImport("LicenseWrap.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		internal static extern int License_CheckBranding(int appId);

		[DllImport("LicenseWrap.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		internal static extern int License_GetTrialDays(int appId);

		[DllImport("LicenseWrap.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		internal static extern bool License_IsStartable(int appId);

		[DllImport("LicenseWrap.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		internal static extern bool License_IsFreeVersion(int appId);

		[DllImport("LicenseWrap.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		internal static extern bool License_IsSignInEllemexAccount(int appId);

		[DllImport("LicenseWrap.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		internal static extern int License_GetLimitation(int appId, int limitationId);

	}
}
