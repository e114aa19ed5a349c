using DorleRex.Dialog;
using Ellemex.License;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace DorleRex.Helper
{
    /// <summary>
    /// The licence questions of the program. A feature (an SAS limitation name such as "NSR_AutoZoom")
    /// is open when the maker's account service grants it; opening the maker's web pages is a licence
    /// limitation (551) of the product; Ellemex Start is the maker's launcher, found through the
    /// installer's registry entries. Where the licence or account modules are missing, nothing is
    /// granted.
    /// </summary>
    public static class LicenseHelper
    {
        private const int WebLinkLimitationId = 551;
        private const int LimitationTextLength = 256;
        private static bool? canOpenWebLink;

        /// <summary>
        /// Whether the licence allows opening the maker's web pages, asked once per process.
        /// </summary>
        public static bool CanOpenWebLink
        {
            get
            {
                if (!canOpenWebLink.HasValue)
                {
                    try
                    {
                        canOpenWebLink = TorsaLia.EllemexLicenseWrap.License_Check((int)EllemexApplicationId.EllemexApp_DorleRex, WebLinkLimitationId);
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                        canOpenWebLink = false;
                    }
                }
                return canOpenWebLink.Value;
            }
        }

        /// <summary>
        /// Whether the account grants the feature: the account service answers for the limitation
        /// and its value is neither empty, "0" nor "false". A refused feature shows the free-version
        /// dialog when showDialog is set. Every caller passes false as the last argument; it
        /// changes nothing here.
        /// </summary>
        public static bool CheckLicense(string feature, bool showDialog, bool reserved)
        {
            bool granted = false;
            try
            {
                var value = new StringBuilder(LimitationTextLength);
                if (SASLicenseCheck.SASLicenseCheckProxy.SAS_GetLimitation(feature, value, LimitationTextLength))
                {
                    string text = value.ToString().Trim();
                    granted = text.Length > 0 && text != "0" && !text.Equals("false", StringComparison.OrdinalIgnoreCase);
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }

            if (!granted && showDialog)
            {
                var dialog = new FreeVersionFeatureDialog();
                dialog.Owner = Application.Current.FindActiveWindow();
                dialog.ShowDialog();
            }
            return granted;
        }

        /// <summary>
        /// Starts Ellemex Start with the arguments. Answers false only when it is installed and
        /// fails to start; when it isn't installed nothing starts and the answer is true.
        /// </summary>
        public static bool LaunchEllemexStart(string arguments)
        {
            string path = GetAppPath(EllemexApplicationId.EllemexApp_EllemexLauncher2019);
            if (string.IsNullOrEmpty(path))
                return true;
            try
            {
                var info = new ProcessStartInfo(path);
                if (!string.IsNullOrEmpty(arguments))
                    info.Arguments = arguments;
                Process.Start(info);
                return true;
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                return false;
            }
        }

        /// <summary>
        /// The installer lists each installed copy of an application as a value under its id: the
        /// name is the program's path and the data its install date. The newest existing path wins.
        /// </summary>
        private static string GetAppPath(EllemexApplicationId appId)
        {
            string subKey = @"Software\Microsoft\Windows\CurrentVersion\Installer\neropack\" + ((int)appId).ToString();
            try
            {
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(subKey, false))
                {
                    if (key == null)
                        return null;
                    return key.GetValueNames()
                        .Where(File.Exists)
                        .Select(name => new { Path = name, Date = ParseDate(key.GetValue(name) as string) })
                        .OrderByDescending(entry => entry.Date)
                        .Select(entry => entry.Path)
                        .FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                return null;
            }
        }

        private static DateTime ParseDate(string text)
        {
            DateTime date;
            return DateTime.TryParse(text, out date) ? date : DateTime.MinValue;
        }
    }
}
