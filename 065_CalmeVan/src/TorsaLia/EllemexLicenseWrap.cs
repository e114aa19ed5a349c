#pragma warning disable 108

using System.Security.Permissions;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TorsaLia
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class EllemexLicenseWrap
    {
        [DllImport("LicenseWrap.dll", CharSet = CharSet.Unicode)]
        internal static extern bool License_Check(int appId = -1, int limitationId = -1);
        [DllImport("LicenseWrap.dll", CharSet = CharSet.Unicode)]
        internal static extern bool License_CheckUpdate(int appId, bool bForceUpdate);
        /// <summary>
        /// It returns an int that the managed side does not interpret.
        /// </summary>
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
