/*
 * Declares the native license checks, each keyed by an application ID. Their bool results are
 * marshalled by default as 4-byte Win32 BOOL values.
 */
namespace TorsaLia
{
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class EllemexLicenseWrap
    {
        /// <summary>
        /// The C# compiler inserts the -1 defaults at each call that omits them, so License_Check()
        /// sends -1 for both arguments.
        /// </summary>
        [DllImport("LicenseWrap.dll", CharSet = CharSet.Unicode)]
        internal static extern bool License_Check(int appId = -1, int limitationId = -1);

        [DllImport("LicenseWrap.dll", CharSet = CharSet.Unicode)]
        internal static extern bool License_CheckUpdate(int appId, bool bForceUpdate);

        [DllImport("LicenseWrap.dll", CharSet = CharSet.Unicode)]
        internal static extern int License_CheckBranding(int appId);

        [DllImport("LicenseWrap.dll", CharSet = CharSet.Unicode)]
        internal static extern int License_GetTrialDays(int appId);

        [DllImport("LicenseWrap.dll", CharSet = CharSet.Unicode)]
        internal static extern bool License_IsStartable(int appId);

        [DllImport("LicenseWrap.dll", CharSet = CharSet.Unicode)]
        internal static extern bool License_IsFreeVersion(int appId);

        [DllImport("LicenseWrap.dll", CharSet = CharSet.Unicode)]
        internal static extern bool License_IsSignInEllemexAccount(int appId);
    }
}
