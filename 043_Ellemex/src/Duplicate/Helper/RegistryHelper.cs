/*
 * Reads and writes a few registry values. The usage-statistics flag is read from
 * HKEY_LOCAL_MACHINE through the generic ReadFromRegistry helper, first at the native path and
 * then at the WOW6432Node path. The last-shown update version is stored under a settings key in
 * HKEY_CURRENT_USER. Failures never propagate: reads fall back to false, null or an empty string,
 * and writes are silently dropped.
 */
using Microsoft.Win32;
using Ellemex.DuplicateManager;
using System;

namespace Ellemex.Duplicate.Helper
{
    public static class RegistryHelper
    {
        private const string usageStatisticsPath = @"Software\Ellemex\Ellemex 10\Shared";
        private const string usageStatistics64Path = @"Software\WOW6432Node\Ellemex\Ellemex 10\Shared";
        private const string UsageStatisticskey = "SendUsageStatistics";

        public const string KEY_SETTINGS = @"Software\Ellemex\Ellemex 2028\NDM\Settings";
        public const string KeyLastShowUpdateVersion = "LastShowUpdateVersion";

        /// <summary>
        /// True only when the value is an int greater than zero. The second path is tried only when
        /// the first read fails; a zero at the first path returns false without checking the
        /// second.
        /// </summary>
        public static bool IsEnableUsageStatistics
        {
            get
            {
                int res;
                if (ReadFromRegistry<int>(Registry.LocalMachine, usageStatisticsPath, UsageStatisticskey, out res))
                    return res > 0;
                else
                {
                    return ReadFromRegistry<int>(Registry.LocalMachine, usageStatistics64Path, UsageStatisticskey, out res) && res > 0;
                }
            }
        }

        /// <summary>
        /// Succeeds only when the key and value exist and the stored object is exactly of type T. A
        /// REG_DWORD comes back as int, so a REG_SZ holding "1" read as int yields false. value is
        /// default(T) whenever false is returned.
        /// </summary>
        private static bool ReadFromRegistry<T>(RegistryKey root, string path, string attr, out T value)
        {
            value = default(T);
            try
            {
                using (var key = root.OpenSubKey(path))
                {
                    if (key != null)
                    {
                        var storedValue = key.GetValue(attr);
                        if (storedValue is T)
                        {
                            value = (T)storedValue;
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                return false;
            }
            return false;
        }
        /// <summary>
        /// Get the last show upgrade version.
        /// </summary>
        /// <returns>Upgrade version.</returns>
        public static string GetLastShowUpdateVersion()
        {
            try
            {
                // CreateSubKey opens the key and creates it if missing, so on first use GetValue
                // gives null instead of failing; a non-string value also gives null.
                using (var key = Registry.CurrentUser.CreateSubKey(KEY_SETTINGS))
                {
                    return key.GetValue(KeyLastShowUpdateVersion) as string;
                }
            }
            catch (Exception)
            {
            }
            // Reached only when opening or reading the key threw.
            return string.Empty;
        }
        /// <summary>
        /// Save show update version value.
        /// </summary>
        public static void SetLastShowUpdateVersion(string value)
        {
            try
            {
                // Errors are swallowed, so the caller can't tell whether the value was saved.
                using (var key = Registry.CurrentUser.CreateSubKey(KEY_SETTINGS))
                {
                    key.SetValue(KeyLastShowUpdateVersion, value);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
