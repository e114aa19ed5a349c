using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Ellemex.License;
using Microsoft.Win32;
using SASLicenseCheck;

namespace SelleVan.Common
{
    /// <summary>
    /// The Motion Tracker's licence questions (040). A feature (an SAS limitation name such as
    /// "AddPostEffects") is open when the maker's account service grants it; trial days, the
    /// launcher and web links are asked of the licence module (LicenseWrap.dll) for the program's
    /// application id. Where the licence or account modules are missing nothing is granted: no
    /// feature, no trial day, no launcher, no web link.
    /// </summary>
    public static partial class LicenseHelper
    {
        private const int WebLinkLimitationId = 551;
        private const int LimitationTextLength = 256;
        private static bool? _canOpenWebLink;

        /// <summary>
        /// The application id of the Motion Tracker.
        /// </summary>
        public const int EllemexMotionTrackerAppId = (int)EllemexApplicationId.EllemexApp_EllemexMotionTracker2028;

        /// <summary>
        /// Whether the licence allows opening the maker's web pages, asked once per process.
        /// </summary>
        public static bool CanOpenWebLink
        {
            get
            {
                if (!_canOpenWebLink.HasValue)
                {
                    try
                    {
                        _canOpenWebLink = TorsaLia.EllemexLicenseWrap.License_Check(EllemexMotionTrackerAppId, WebLinkLimitationId);
                    }
                    catch (Exception ex)
                    {
                        NVTrace.TraceOutput("CanOpenWebLink: {0}", ex.Message);
                        _canOpenWebLink = false;
                    }
                }
                return _canOpenWebLink.Value;
            }
        }

        /// <summary>
        /// True while the licence in use is a trial serial number.
        /// </summary>
        public static bool IsTrialSerialNumber
        {
            get { return IsTrialVersion(); }
        }

        /// <summary>
        /// The days left in the trial; 0 when none are left or the licence module can't tell.
        /// </summary>
        public static int TrialDays
        {
            get
            {
                try
                {
                    return Math.Max(0, TorsaLia.EllemexLicenseWrap.License_GetTrialDays(EllemexMotionTrackerAppId));
                }
                catch (Exception ex)
                {
                    NVTrace.TraceOutput("TrialDays: {0}", ex.Message);
                    return 0;
                }
            }
        }

        /// <summary>
        /// Whether the licence lets the program be started (through the maker's launcher).
        /// </summary>
        public static bool IsStartable
        {
            get
            {
                try
                {
                    return TorsaLia.EllemexLicenseWrap.License_IsStartable(EllemexMotionTrackerAppId);
                }
                catch (Exception ex)
                {
                    NVTrace.TraceOutput("IsStartable: {0}", ex.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// Whether the account grants the feature: the account service answers for the limitation
        /// and its value is neither empty, "0" nor "false". The message is left as it was.
        /// </summary>
        public static bool CheckBoolLimitation(string feature, ref LicenseMessage message)
        {
            try
            {
                StringBuilder value = new StringBuilder(LimitationTextLength);
                if (SASLicenseCheckProxy.SAS_GetLimitation(feature, value, LimitationTextLength))
                {
                    string text = value.ToString().Trim();
                    return text.Length > 0 && text != "0" && !text.Equals("false", StringComparison.OrdinalIgnoreCase);
                }
            }
            catch (Exception ex)
            {
                NVTrace.TraceOutput("CheckBoolLimitation: {0}", ex.Message);
            }
            return false;
        }

        /// <summary>
        /// The state of the user's account for this program, from the account service; Undefined
        /// when the service can't be asked.
        /// </summary>
        public static SASLicenseCheckProxy.LicenseState CheckAccountState()
        {
            try
            {
                Version version = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;
                return SASLicenseCheckProxy.SAS_GetAccountStatus(EllemexMotionTrackerAppId.ToString(CultureInfo.InvariantCulture),
                    string.Empty, CultureInfo.CurrentUICulture.Name, version.ToString());
            }
            catch (Exception ex)
            {
                NVTrace.TraceOutput("CheckAccountState: {0}", ex.Message);
                return SASLicenseCheckProxy.LicenseState.LicenseState_Undefined;
            }
        }

        /// <summary>
        /// Opens the maker's store page.
        /// </summary>
        public static void BuyNow()
        {
            OpenWebLink(WebLinkId.EllemexStore);
        }

        /// <summary>
        /// Starts Ellemex Start (the maker's launcher) with the arguments. Answers false when it is
        /// not installed or fails to start.
        /// </summary>
        public static bool LaunchEllemexStart(string arguments = null)
        {
            string path = GetInstalledAppPath(EllemexApplicationId.EllemexApp_EllemexLauncher2019);
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(path);
                if (!string.IsNullOrEmpty(arguments))
                {
                    info.Arguments = arguments;
                }
                Process.Start(info);
                return true;
            }
            catch (Exception ex)
            {
                NVTrace.TraceOutput("LaunchEllemexStart: {0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The installer lists each installed copy of an application as a value under its id: the
        /// name is the program's path and the data its install date. The newest existing path wins.
        /// </summary>
        private static string GetInstalledAppPath(EllemexApplicationId appId)
        {
            string subKey = @"Software\Microsoft\Windows\CurrentVersion\Installer\neropack\" + ((int)appId).ToString(CultureInfo.InvariantCulture);
            try
            {
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(subKey, false))
                {
                    if (key == null)
                    {
                        return null;
                    }
                    return key.GetValueNames()
                        .Where(File.Exists)
                        .OrderByDescending(name =>
                        {
                            DateTime date;
                            return DateTime.TryParse(key.GetValue(name) as string, out date) ? date : DateTime.MinValue;
                        })
                        .FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                NVTrace.TraceOutput("GetInstalledAppPath: {0}", ex.Message);
                return null;
            }
        }
    }
}
