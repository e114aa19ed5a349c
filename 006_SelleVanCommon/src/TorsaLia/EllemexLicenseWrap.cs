/*
 * Declares P/Invoke entry points into a native licence library, each keyed by an application ID.
 * They cover licence or limitation checks, update checks, branding, trial days, startability,
 * free-version status and account sign-in. The last three are internal, so only this assembly can
 * call them.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows;

namespace TorsaLia {
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class EllemexLicenseWrap {
        /// <summary>
        /// When a caller omits the arguments, C# passes -1 for both.
        /// </summary>
        [DllImport("LicenseWrap.dll", CharSet = CharSet.Unicode)]
        public static extern bool License_Check(int appId = -1, int limitationId = -1);

        [DllImport("LicenseWrap.dll", CharSet = CharSet.Unicode)]
        public static extern bool License_CheckUpdate(int appId, bool bForceUpdate);

        [DllImport("LicenseWrap.dll", CharSet = CharSet.Unicode)]
        public static extern int License_CheckBranding(int appId);

        [DllImport("LicenseWrap.dll", CharSet = CharSet.Unicode)]
        public static extern int License_GetTrialDays(int appId);

        [DllImport("LicenseWrap.dll", CharSet = CharSet.Unicode)]
        internal static extern bool License_IsStartable(int appId);

        [DllImport("LicenseWrap.dll", CharSet = CharSet.Unicode)]
        internal static extern bool License_IsFreeVersion(int appId);

        [DllImport("LicenseWrap.dll", CharSet = CharSet.Unicode)]
        internal static extern bool License_IsSignInEllemexAccount(int appId);
    }
}
