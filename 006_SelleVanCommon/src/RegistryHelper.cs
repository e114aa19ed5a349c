/*
 * Reads and writes program settings in the Windows registry through static members, mostly under
 * the current user's hive. The public get/set methods open their key with CreateSubKey, so even a
 * read creates the key path when it is missing, and they drop every exception and return a fixed
 * fallback. The scan and usage-statistics properties go through the private ReadFromRegistry and
 * WriteToRegistry helpers instead, which open keys more narrowly and log failures through NVTrace.
 * CopyRegistrySettingsFromNV2019 mirrors the whole KEY_Root_NV_2019 tree into KEY_Root_NV_Now, and
 * the CopyFromNV2019 flag records whether that copy is still wanted.
 */
using Microsoft.Win32;
using System;
using System.Security;

namespace SelleVan.Common
{
    public static class RegistryHelper
    {
        const string folderScanPath = @"Software\Ellemex\Shared";
        const string folderScanKey = @"FolderScanDone";
        const string usageStatisticsPath = @"Software\Ellemex\Ellemex 10\Shared";
        const string UsageStatisticskey = "SendUsageStatistics";

        /// <summary>
        /// Reads true only for a DWORD value that is nonzero; a missing key, missing value or value
        /// stored as a string all read false.
        /// </summary>
        public static bool IsFolderScanDone
        {
            get
            {
                int value;
                return ReadFromRegistry(Registry.CurrentUser, folderScanPath, folderScanKey, out value) && value != 0;
            }
            set
            {
                // Assigning false writes nothing, so once stored the flag stays set through this
                // property.
                if(value == true)
                   WriteToRegistry(Registry.CurrentUser, folderScanPath, folderScanKey, 1, RegistryValueKind.DWord);
            }
        }

        public static bool IsEnableUsageStatistics
        {
            get
            {
                int value;
                // Reads from the local machine hive. A DWORD comes back as int, so the setting
                // counts as on only for values from 1 up to int.MaxValue; larger DWORDs read as
                // negative and count as off.
                return RegistryHelper.ReadFromRegistry(Registry.LocalMachine, usageStatisticsPath, UsageStatisticskey, out value) && value > 0;
            }
        }

        /// <summary>
        /// NeverShowHEVC8KSoftwareNotify
        /// </summary>
        public static void SetNeverShowHEVC8KSoftwareNotify(string value)
        {
            try
            {
                // CreateSubKey opens the settings key for writing and creates the path if absent;
                // a failure such as denied access is dropped, so the caller cannot tell the write
                // did not happen.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY_SETTINGS))
                {
                    key.SetValue(KeyHEVC8KSoftwareNotify, value);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// NeverShowHEVC8KSoftwareNotify
        /// </summary>
        public static string GetNeverShowHEVC8KSoftwareNotify()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY_SETTINGS))
                {
                    // Returns null, not string.Empty, when the value is missing or is not a
                    // string; string.Empty comes back only when opening or reading throws.
                    return key.GetValue(KeyHEVC8KSoftwareNotify) as string;
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// NeverOptimize
        /// </summary>
        public static void SetAISRNeverOptimizeAgain(string value)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY_SETTINGS))
                {
                    key.SetValue(KeyNeverOptimizeAgain, value);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// NeverOptimize
        /// </summary>
        public static string GetAISRNeverOptimizeAgain()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY_SETTINGS))
                {
                    return key.GetValue(KeyNeverOptimizeAgain) as string;
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// LastLiveGuideAppVersion
        /// </summary>
        public static void SetLastLiveGuideAppVersion(string value)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY_SETTINGS))
                {
                    key.SetValue(KeyLastLiveGuideAppVersion, value);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The language (LCID) the user chose for the program, or the Windows display language
        /// when none is stored.
        /// </summary>
        public static uint GetEllemexLanguageCode()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY_SETTINGS))
                {
                    object value = key.GetValue("Language");
                    // Only a DWORD value, which arrives boxed as int, is used; a stored 1033
                    // returns 1033, while a language saved as a string falls through to the UI
                    // culture.
                    if (value is int)
                    {
                        return (uint)(int)value;
                    }
                }
            }
            catch (Exception)
            {
            }
            // Reached when no DWORD is stored or when opening the key throws.
            return (uint)System.Globalization.CultureInfo.CurrentUICulture.LCID;
        }

        /// <summary>
        /// LastLiveGuideAppVersion
        /// </summary>
        public static string GetLastLiveGuideAppVersion()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY_SETTINGS))
                {
                    return key.GetValue(KeyLastLiveGuideAppVersion) as string;
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        public const string KeyWindowsSetting = "Software\\Microsoft\\Windows NT\\CurrentVersion\\Windows";
        public const string KeyMenuDropAlignment = "MenuDropAlignment";

        public const string KEY_SETTINGS = @"Software\Ellemex\Ellemex 2028\Ellemex Vision\Settings";
        public const string KEY_APP_SETTINGS = @"Software\Ellemex\Ellemex 2028\Ellemex Vision\Application";

        public const string KeyLastLiveGuideAppVersion = @"LastLiveGuideAppVersion";
        public const string KeyIsEnableLiveGuide = @"IsEnableLiveGuide";
        public const string KeyCopyFromNV2019 = @"CopyFromNV2019";
        public const string KeyEnableHWA4Decode = "EnableHWA4Decode";
        public const string KeySelectIndex4HWA = "SelectIndex4HWA";
        public const string KeyPictureBRResolution = "PicBRResolution";

        public const string KEY_Root_NV_2019 = @"Software\Ellemex\Ellemex 2019\Ellemex Vision";
        public const string KEY_Root_NV_Now = @"Software\Ellemex\Ellemex 2028\Ellemex Vision";

        public const string KEY_NEE_Settings = @"Software\Nee";

        public const string KeyLastShowUpdateVersion = @"LastShowUpdateVersion";
        public const string KeyNeverOptimizeAgain = "NeverOptimize";
        public const string KeyHEVC8KSoftwareNotify = "HEVC8KSoftware";

        public static void CopyRegistrySettingsFromNV2019()
        {
            // Copies current-user values only; the old tree is left in place.
            CopyAllKeysFromNV2019(KEY_Root_NV_2019, KEY_Root_NV_Now);            
        }

        /// <summary>
        /// Matched against value names at every level of the copy, not against subkey names, so a
        /// subkey with a listed name is still copied.
        /// </summary>
        static string[] ARR_IGNORE_KEYS = new string[] { "NVPath" };
        static void CopyAllKeysFromNV2019(string from, string to)
        {
            // CreateSubKey on the source creates an empty key when the old tree is absent, so
            // nothing is copied rather than failing. Errors opening keys or listing names are not
            // caught here and reach the caller.
            using (RegistryKey fromKey = Registry.CurrentUser.CreateSubKey(from))
            using (RegistryKey toKey = Registry.CurrentUser.CreateSubKey(to))
            {
                var arr_keys = fromKey.GetValueNames();
                if (arr_keys != null && arr_keys.Length > 0)
                {
                    foreach (var itemKey in arr_keys)
                    {
                        if (IsIgnoreKey(itemKey))
                            continue;

                        // Each value gets its own try so one failure does not stop the rest.
                        // SetValue without a kind infers it from the .NET type: int becomes DWORD,
                        // string a string, string[] a multi-string, byte[] binary, and anything
                        // else, such as a QWORD read as long, is written as a string. Existing
                        // target values are overwritten.
                        try
                        {
                            toKey.SetValue(itemKey, fromKey.GetValue(itemKey));
                        }
                        catch
                        { }
                    }
                }

                var subKeys = fromKey.GetSubKeyNames();
                if (subKeys != null && subKeys.Length > 0)
                {
                    foreach (var itemKey in subKeys)
                    {
                        // The target path grows in step with the source, so source\A\B is written
                        // to target\A\B; recursion depth follows the depth of the old tree.
                        var newTo = to + "\\" + itemKey;
                        CopyAllKeysFromNV2019(from + "\\" + itemKey, newTo);                        
                    }
                }
            }
        }

        /// <summary>
        /// string.Equals is ordinal and case-sensitive, so a value named in another letter case is
        /// still copied.
        /// </summary>
        static bool IsIgnoreKey(string keyName)
        {
            foreach (var item in ARR_IGNORE_KEYS)
            {
                if (item.Equals(keyName))
                    return true;
            }
            return false;
        }

        public static bool GetIsNeedCopyFromNV2019()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY_SETTINGS))
                {
                    // A missing value defaults to true, so a fresh profile reports that a copy is
                    // needed. Bools are stored as the strings "True" or "False", which
                    // Boolean.Parse reads back; a DWORD 1 becomes "1", Parse throws, and the
                    // result is false.
                    return Boolean.Parse(key.GetValue(KeyCopyFromNV2019, true).ToString());
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public static void SetIsNeedCopyFromNV2019(bool value)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY_SETTINGS))
                {
                    // A bool has no registry kind of its own, so SetValue stores its ToString()
                    // text, which the getter parses.
                    key.SetValue(KeyCopyFromNV2019, value);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void SetIsEnableLiveGuide(bool value)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY_SETTINGS))
                {
                    key.SetValue(KeyIsEnableLiveGuide, value);
                }
            }
            catch (Exception)
            {
            }
        }

        public static bool GetIsEnableLiveGuide()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY_SETTINGS))
                {
                    var value = key.GetValue(KeyIsEnableLiveGuide);
                    // A missing value reads false; a stored string other than "True" or "False"
                    // also ends as false through the caught FormatException.
                    if (value != null)
                    {
                        return Boolean.Parse(value.ToString());
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
        
        public static void SetHWAOption(Boolean enableHWA,int selectIndex)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY_APP_SETTINGS))
                {
                    // Unlike the other settings, these go to KEY_APP_SETTINGS, with the flag as
                    // DWORD 1 or 0 next to the chosen index.
                    key.SetValue(KeyEnableHWA4Decode, enableHWA?1:0);
                    key.SetValue(KeySelectIndex4HWA,selectIndex);
                }
            }
            catch (Exception)
            {
            }
        }

        public static int GetImageBRSize()
        {
            int value = -1;
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY_NEE_Settings))
                {
                    // When the value is missing, GetValue returns null and ToString throws; the
                    // catch then returns -1. Parsing the text accepts both the DWORD written by
                    // SetImageBRSize and a string such as "720".
                    return int.Parse(key.GetValue(KeyPictureBRResolution).ToString());
                }
            }
            catch (Exception)
            {
            }
            return value;
        }

        public static void SetImageBRSize(int value)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY_NEE_Settings))
                {
                    key.SetValue(KeyPictureBRResolution, value);
                }
            }
            catch (Exception)
            {
            }
        }

        public static string GetLastShowUpdateVersion()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY_SETTINGS))
                {
                    // As in the other string getters, a missing value yields null rather than
                    // string.Empty.
                    return key.GetValue(KeyLastShowUpdateVersion) as string;                    
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        public static void SetLastShowUpdateVersion(string value)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY_SETTINGS))
                {
                    key.SetValue(KeyLastShowUpdateVersion, value);
                }
            }
            catch (Exception)
            {
            }
        }
        
        public static bool IsLeftHanded()
        {
            try
            {
                using (RegistryKey actKey = Registry.CurrentUser.CreateSubKey(KeyWindowsSetting))
                {
                    // Only a string value counts: "0" gives false, any other text gives true. A
                    // missing value or one of another kind falls through to the final true, as
                    // does any exception.
                    string strValue = actKey.GetValue(KeyMenuDropAlignment) as string;
                    if (strValue != null)
                        return strValue.Equals("0");
                }
            }
            catch (Exception)
            {
            }
            return true;
        }

        /// <summary>
        /// OpenSubKey opens read-only and returns null for a missing path, which yields false
        /// without creating anything. Success needs the stored object to be a T: with T as int, a
        /// DWORD matches but the string "1" does not. On any failure value is left as default(T),
        /// for example 0 for int.
        /// </summary>
        private static bool ReadFromRegistry<T>(RegistryKey root, string path, string attr, out T value)
        {
            value = default(T);
            try
            {
                using (RegistryKey key = root.OpenSubKey(path))
                {
                    if (key != null)
                    {
                        object actualValue = key.GetValue(attr);
                        if (actualValue is T)
                        {
                            value = (T)actualValue;
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The format puts path in {0} and attr in {1}, so the arguments are given in path,
                // attr order.
                NVTrace.TraceOutput("Cannot get value \"{1}\" for registry key \"{0}\". Details: {2}", path, attr, ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Unlike SetValue without a kind, the explicit RegistryValueKind fixes the stored type, so
        /// passing 1 with DWord stores a DWORD the matching ReadFromRegistry&lt;int&gt; call
        /// accepts.
        /// </summary>
        private static bool WriteToRegistry(RegistryKey root, string path, string attr, object value, RegistryValueKind type)
        {
            try
            {
                using (RegistryKey key = root.CreateSubKey(path))
                {
                    if (key != null)
                    {
                        key.SetValue(attr, value, type);
                        return true;
                    }
                }
             }
            catch (Exception ex)
            {
                NVTrace.TraceOutput("Cannot set value \"{1}\" for registry key \"{0}\". Details: {2}", path, attr, ex);
                return false;
            }
            return false;
        }
    }
}
