/*
 * Reads and writes the library's settings in the Windows registry, mapping each property to one
 * named value under the current user or the local machine. Most properties go through
 * ReadFromRegistry and WriteToRegistry, which catch and trace every exception. As a result, a
 * missing key, a value of the wrong kind or denied access reads as the default (0, false or an
 * empty string), and a failed write passes without notice. Writes create missing keys. Watch
 * folders are stored as numbered values WatchFolder1, WatchFolder2 and so on, beside a separate
 * WatchFolderCount.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Library.Extensions;

namespace Elnolin.Sdk.Helper
{
    public static class RegistryHelper
    {
        const string RegSharePath = @"Software\Ellemex\Shared";

        const string folderScanPath = @"Software\Ellemex\Shared";

        /// <summary>
        /// The getter returns true without reading the registry. Setting true writes DWORD 1;
        /// setting false returns at once and leaves any stored value untouched.
        /// </summary>
        public static bool IsFolderScanDone
        {
            get
            {
                return true;
            }
            set
            {
                if (!value)
                {
                    return;
                }

                WriteToRegistry(Registry.CurrentUser, folderScanPath, folderScanKey, 1, RegistryValueKind.DWord);
            }
        }
        const string folderScanKey = "FolderScanDone";

        /// <summary>
        /// True only when the value exists as a non-zero DWORD; errors thrown outside the read
        /// helper go to Trace and also give false.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Must not crash")]
        public static bool IsPhotobookSupported
        {
            get
            {
                try
                {
                    int result = 0;
                    if (ReadFromRegistry<int>(Registry.CurrentUser, RegSharePath, photobookKey, out result))
                    {
                        return result != 0;
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceInformation(e.StackTrace);
                }
                return false;
            }
        }
        const string photobookKey = "IsPhotobookSupported";

        #region User Improvement Program

        const string usageStatisticsPath = @"Software\Ellemex\Ellemex 10\Shared";
        /// <summary>
        /// Read from LocalMachine, so the setting applies to the whole machine; only a positive
        /// DWORD gives true, so 0, a negative or a missing value read as false.
        /// </summary>
        public static bool IsEnableUsageStatistics
        {
            get
            {
                int value = 0;
                return ReadFromRegistry<int>(Registry.LocalMachine, usageStatisticsPath, UsageStatisticskey, out value) && value > 0;
            }
        }

        const string UsageStatisticskey = "SendUsageStatistics";
        #endregion User Improvement Program

        #region Helpers

        /// <summary>
        /// Succeeds only when the key exists and the value is already of type T. A DWORD comes back
        /// as int and a REG_SZ as string, so reading a string value as int, or reading a missing
        /// value, returns false with value left at default(T). Exceptions are traced and also give
        /// false.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Must not crash")]
        private static bool ReadFromRegistry<T>(RegistryKey root, string path, string attr, out T value)
        {
            value = default(T);
            try
            {
                using (RegistryKey regKey = root.OpenSubKey(path))
                {
                    if (regKey != null)
                    {
                        var regValue = regKey.GetValue(attr);
                        if (regValue is T)
                        {
                            value = (T)regValue;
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
        /// CreateSubKey opens the path, or creates any missing part of it, before SetValue writes
        /// with the given kind. Returns false after tracing any exception; the property setters
        /// ignore the result.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Must not crash")]
        private static bool WriteToRegistry(RegistryKey root, string path, string attr, Object value, RegistryValueKind type)
        {
            try
            {
                using (var regKey = root.CreateSubKey(path))
                {
                    if (regKey != null)
                    {
                        regKey.SetValue(attr, value, type);
                        return true;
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

        #endregion Helpers

        #region BurnHome

        const string BRWizardRegPath = @"Software\Ellemex\Shared";

        const string BRWizardTabKey = "BRWizardTab";
        /// <summary>
        /// Returns 0 when the value is missing or not a DWORD; BRWizardNeverShowMeAgain below works
        /// the same way with its own value name.
        /// </summary>
        public static int BRWizardStartTab
        {
            get
            {
                int value = 0;
                if (!ReadFromRegistry<int>(Registry.CurrentUser, RegSharePath, BRWizardTabKey, out value))
                {
                    return 0;
                }

                return value;
            }
            set
            {
                WriteToRegistry(Registry.CurrentUser, RegSharePath, BRWizardTabKey, value, RegistryValueKind.DWord);
            }
        }

        const string BRWizardNSMAKey = "BRWizardNSMA";
        public static int BRWizardNeverShowMeAgain
        {
            get
            {
                int value = 0;
                if (!ReadFromRegistry<int>(Registry.CurrentUser, RegSharePath, BRWizardNSMAKey, out value))
                {
                    return 0;
                }

                return value;
            }
            set
            {
                WriteToRegistry(Registry.CurrentUser, RegSharePath, BRWizardNSMAKey, value, RegistryValueKind.DWord);
            }
        }

        #endregion BurnHome

        #region FileSettingsPage Tab

        const string RegNMHPath = @"Software\Ellemex\MediaHome";
        const string WatchFolderCountKey = "WatchFolderCount";
        /// <summary>
        /// Stored apart from the numbered values; SetWatchFolders keeps it in step with the list it
        /// writes.
        /// </summary>
        public static int WatchFolderCount
        {
            get
            {
                int value = 0;
                if (!ReadFromRegistry<int>(Registry.CurrentUser, RegNMHPath, WatchFolderCountKey, out value))
                {
                    return 0;
                }
                return value;
            }
            set
            {
                WriteToRegistry(Registry.CurrentUser, RegNMHPath, WatchFolderCountKey, value, RegistryValueKind.DWord);
            }
        }

        const string WatchFolderNumKey = "WatchFolder";
        /// <summary>
        /// Collects every value name that starts with WatchFolder, ignoring case, and reads each
        /// one as a string. WatchFolderCount also matches, but as a DWORD it fails the string read
        /// and is dropped, as are blanked slots. Order follows GetValueNames, not the number in the
        /// name. An error while listing names returns an empty list.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Must not crash")]
        public static IList<string> WatchFolders
        {
            get
            {
                IList<string> watchFolderValueList = new List<string>();
                try
                {
                    using (RegistryKey watchFolderRegKey = Registry.CurrentUser.OpenSubKey(RegNMHPath))
                    {
                        if (watchFolderRegKey != null)
                        {
                            // get all valueNames matching "WatchFolder"
                            watchFolderValueList = watchFolderRegKey.GetValueNames()
                                .Where(vn => vn.StartsWith(WatchFolderNumKey, StringComparison.OrdinalIgnoreCase)).ToList();
                        }
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                    return new List<string>();
                }

                // retrieve all WatchFolders
                var watchFolderList = new List<string>();
                foreach (var watchFolderValueName in watchFolderValueList)
                {
                    string temp;
                    if (ReadFromRegistry<string>(Registry.CurrentUser, RegNMHPath, watchFolderValueName, out temp) &&
                        !temp.IsNullOrEmpty())
                    {
                        watchFolderList.Add(temp);
                    }
                }

                return watchFolderList;
            }
        }

        /// <summary>
        /// Blanks the old numbered values, writes the new list as WatchFolder1 to WatchFolderN,
        /// then updates WatchFolderCount. Old slots get empty strings rather than being deleted,
        /// and the getter skips them. The blanking pass compares the names, in GetValueNames order,
        /// with WatchFolder1, WatchFolder2 and so on, and blanks a name only when it matches its
        /// position. Names WatchFolder1 and WatchFolder2 are both blanked, but a lone WatchFolder2
        /// is compared with WatchFolder1 and left alone. A null list writes nothing and sets the
        /// count to 0.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Must not crash")]
        public static void SetWatchFolders(IList<string> watchFolders)
        {
            IList<string> watchFolderValueList = new List<string>();
            try
            {
                using (var watchFolderRegKey = Registry.CurrentUser.OpenSubKey(RegNMHPath))
                {
                    if (watchFolderRegKey != null)
                    {
                        // get all valueNames matching "WatchFolder" but not WatchFolderCount
                        watchFolderValueList = watchFolderRegKey.GetValueNames()
                            .Where(name => (name != WatchFolderCountKey) && name.StartsWith(WatchFolderNumKey,
                                StringComparison.OrdinalIgnoreCase)).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }

            // clear all WatchFolders
            int watchFolderIndex = 1;
            foreach (var watchFolderValueName in watchFolderValueList)
            {
                var watchFolderNum = WatchFolderNumKey + (watchFolderIndex).ToString(CultureInfo.InvariantCulture);
                if (watchFolderNum == watchFolderValueName)
                {
                    WriteToRegistry(Registry.CurrentUser, RegNMHPath, watchFolderNum, "", RegistryValueKind.String);
                }
                watchFolderIndex++;
            }

            // set new WatchFolders
            if (watchFolders != null)
            {
                for (int i = 1; i <= watchFolders.Count; i++)
                {
                    string watchFolderItem = WatchFolderNumKey + (i).ToString(CultureInfo.InvariantCulture);
                    WriteToRegistry(Registry.CurrentUser, RegNMHPath, watchFolderItem, watchFolders[i - 1],
                        RegistryValueKind.String);
                }

                if (WatchFolderCount != watchFolders.Count)
                {
                    WatchFolderCount = watchFolders.Count;
                }
            }
            else
            {
                WatchFolderCount = 0;
            }
        }

        const string ImportMusicKey = "ImportMusic";
        /// <summary>
        /// Gives an empty string when the value is missing. Assigning null makes SetValue throw;
        /// WriteToRegistry traces and discards the error, so the old value stays. The photo, video
        /// and ripped-music folders below behave the same way.
        /// </summary>
        public static string ImportMusicFolder
        {
            get
            {
                string value = String.Empty;
                if (!ReadFromRegistry<string>(Registry.CurrentUser, RegNMHPath, ImportMusicKey, out value))
                {
                    return String.Empty;
                }
                return value;
            }
            set
            {
                WriteToRegistry(Registry.CurrentUser, RegNMHPath, ImportMusicKey, value, RegistryValueKind.String);
            }
        }

        const string ImportPhotoKey = "ImportPhoto";
        public static string ImportPhotoFolder
        {
            get
            {
                string value = String.Empty;
                if (!ReadFromRegistry<string>(Registry.CurrentUser, RegNMHPath, ImportPhotoKey, out value))
                {
                    return String.Empty;
                }
                return value;
            }
            set
            {
                WriteToRegistry(Registry.CurrentUser, RegNMHPath, ImportPhotoKey, value, RegistryValueKind.String);
            }
        }

        const string ImportVideoKey = "ImportVideo";
        public static string ImportVideoFolder
        {
            get
            {
                string value = String.Empty;
                if (!ReadFromRegistry<string>(Registry.CurrentUser, RegNMHPath, ImportVideoKey, out value))
                {
                    return String.Empty;
                }
                return value;
            }
            set
            {
                WriteToRegistry(Registry.CurrentUser, RegNMHPath, ImportVideoKey, value, RegistryValueKind.String);
            }
        }

        const string AddRipFolderKey = "AddRipFolder";
        /// <summary>
        /// True only for exactly 1; the setter stores DWORD 1 or 0.
        /// </summary>
        public static bool HasAddRipFolder
        {
            get
            {
                int value;
                if (!ReadFromRegistry<int>(Registry.CurrentUser, RegNMHPath, AddRipFolderKey, out value))
                {
                    return false;
                }
                return value == 1;
            }
            set
            {
                WriteToRegistry(Registry.CurrentUser, RegNMHPath, AddRipFolderKey, value ? 1 : 0, RegistryValueKind.DWord);
            }
        }

        const string RippedMusicKey = "RippedMusic";
        public static string RippedMusicFolder
        {
            get
            {
                string value = String.Empty;
                if (!ReadFromRegistry<string>(Registry.CurrentUser, RegNMHPath, RippedMusicKey, out value))
                {
                    return String.Empty;
                }
                return value;
            }
            set
            {
                WriteToRegistry(Registry.CurrentUser, RegNMHPath, RippedMusicKey, value, RegistryValueKind.String);
            }
        }

        #endregion FileSettingsPage Tab

        #region Checks

        /// <summary>
        /// COM class registration under ClassesRoot, whose default value holds the path of the
        /// in-process server DLL.
        /// </summary>
        const string RegLicensePath = @"CLSID\\{8c3eda3f-f182-4617-a352-00b48a8e49f2}\\InprocServer32";
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Must not crash")]
        public static bool CheckLicenseIsInstalled()
        {
            try
            {
                string filePath = (string)Registry.ClassesRoot.OpenSubKey(RegLicensePath).GetValue("");

                if (!filePath.IsNullOrEmpty())
                {
                    IntPtr p = NativeMethods.LoadLibrary(filePath);
                    if (IntPtr.Zero != p)
                    {
                        NativeMethods.FreeLibrary(p);
                        return true;
                    }

                    return false;
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }

            return false;
        }
        #endregion Checks

        #region updater utils
        const String KEY_SETTINGS = @"Software\Ellemex\MediaHome\Settings";

        static bool isOneDriveSupportedInitialized;
        static bool isOneDriveSupported;

        /// <summary>
        /// Computed once and cached in the two static fields. The initialised flag is set before
        /// the checks, so a failed check is not retried and false remains for the rest of the
        /// process. True needs Windows major version above 10, or 10 with build 16299 or higher. It
        /// also needs a OneDrive Version value at or above 17.3.7073.1013. Version compares field
        /// by field, so 17.3.7100.1 passes because its third field, 7100, exceeds 7073. A missing
        /// key or value throws, is traced, and gives false.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Must not crash")]
        public static bool IsOneDriveSupported
        {
            get
            {
                if (!isOneDriveSupportedInitialized)
                {
                    try
                    {
                        isOneDriveSupportedInitialized = true;
                        if (Environment.OSVersion.Version.Major > 10 ||
                            (Environment.OSVersion.Version.Major == 10 && Environment.OSVersion.Version.Build >= 16299))
                        {
                            var oneDriveVersionString =
                                (string)Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\OneDrive").GetValue("Version");
                            var compareVersion = new System.Version(oneDriveVersionString);
                            if (compareVersion >= new System.Version("17.3.7073.1013"))
                            {
                                isOneDriveSupported = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }
                }
                return isOneDriveSupported;
            }
        }

        /// <summary>
        /// Opens the Settings key with CreateSubKey, so a read creates the key when it is absent.
        /// Returns null when the value is missing or is not a string, and an empty string only when
        /// an exception is thrown, which is swallowed without tracing.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Must not crash")]
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Public API - assembly")]
        public static string GetLastShowUpdateVersion()
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(KEY_SETTINGS))
                {
                    return key.GetValue(KeyLastShowUpdateVersion) as string;
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// SetValue without a kind stores a string as REG_SZ. A null value throws, and every
        /// exception is swallowed without tracing.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Must not crash")]
        public static void SetLastShowUpdateVersion(string value)
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(KEY_SETTINGS))
                {
                    key.SetValue(KeyLastShowUpdateVersion, value);
                }
            }
            catch (Exception)
            {
            }
        }

        const string KeyLastShowUpdateVersion = "LastShowUpdateVersion";
        #endregion updater utils
    }
}
