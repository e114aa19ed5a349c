using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Ellemex.DuplicateManager;
using Ellemex.License;
using Microsoft.Win32;

namespace Ellemex.Duplicate
{
    /// <summary>
    /// Installed Ellemex programs, as the installer lists them (the same registry entries that
    /// LaunchEllemexStartMessageBox and SignInFreeDialog read): the KnowHow guide and the launcher.
    /// </summary>
    public static class License
    {
        /// <summary>
        /// Each value under neropack\&lt;application id&gt; (32-bit HKLM view) names an installed
        /// file, its data the install date; the newest existing file wins. Empty when none exists.
        /// </summary>
        public static string GetAppPath(EllemexApplicationId appId)
        {
            string subKey = @"Software\Microsoft\Windows\CurrentVersion\Installer\neropack\" + ((int)appId).ToString();
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (RegistryKey key = baseKey.OpenSubKey(subKey, false))
                {
                    if (key == null)
                    {
                        return string.Empty;
                    }
                    return key.GetValueNames()
                        .Where(name => !string.IsNullOrEmpty(name) && File.Exists(name))
                        .OrderByDescending(name => { DateTime date; DateTime.TryParse(key.GetValue(name) as string, out date); return date; })
                        .FirstOrDefault() ?? string.Empty;
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                return string.Empty;
            }
        }

        public static bool IsEllemexKnownHowInstalled()
        {
            return GetAppPath(EllemexApplicationId.EllemexApp_NKH).Length > 0;
        }

        /// <summary>
        /// Starts the installed KnowHow guide; nothing happens when it is not installed.
        /// </summary>
        public static void LaunchEllemexKnownHow()
        {
            string path = GetAppPath(EllemexApplicationId.EllemexApp_NKH);
            if (path.Length == 0)
            {
                return;
            }
            try
            {
                Process.Start(path);
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }
    }
}
