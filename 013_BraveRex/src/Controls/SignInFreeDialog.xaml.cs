/*
 * A dialog that asks the user either to sign in through a launcher program or to continue without
 * it. DialogResult is true for sign-in and false for the other button, whose caption depends on
 * the trial flag. Sign-in calls LaunchEllemexStart and then closes the dialog regardless of what
 * the launch did. LaunchEllemexStart finds the launcher by scanning installer registry values for
 * existing files and choosing the one with the latest recorded date.
 */
using BraveRex.Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;

namespace BraveRex.Controls
{
    /// <summary>
    /// SignInFreeDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SignInFreeDialog : Window
    {
        private bool isFree = false;
        private bool isTrial = false;

        public SignInFreeDialog(bool free, bool trial)
        {
            this.DataContext = this;
            InitializeComponent();
            isFree = free;
            isTrial = trial;
            // Trial users see the continue-for-free caption and everyone else sees a plain cancel;
            // both close the dialog with false.
            if (isTrial)
            {
                btnFree.Content = Strings.IDS_FREE_CONTINUE;
            }
            else
            {
                btnFree.Content = Strings.IDS_CANCEL;
            }
        }

        /// <summary>
        /// Returns true in every case.
        /// </summary>
        public bool CanShowFreeButton
        {
            get
            {
                return true;
            }
        }

        private void btnSignIn_Click(object sender, RoutedEventArgs e)
        {
            // The dialog closes with true whatever LaunchEllemexStart returns.
            LaunchEllemexStart(null);
            CloseDialog(true);
        }

        private void btnFree_Click(object sender, RoutedEventArgs e)
        {
            CloseDialog(false);
        }

        private void CloseDialog(bool result)
        {
            // DialogResult can be set only on a window opened with ShowDialog; otherwise WPF
            // throws InvalidOperationException.
            DialogResult = result;
            Close();
        }

        /// <summary>
        /// Same launcher lookup as LaunchEllemexStartMessageBox; changes must be made in both
        /// copies. Returns true when nothing was started.
        /// </summary>
        public static bool LaunchEllemexStart(string arguments)
        {
            string szAppPath = getAppPath(Ellemex.License.EllemexApplicationId.EllemexApp_EllemexLauncher2019);
            if (!string.IsNullOrEmpty(szAppPath) && File.Exists(szAppPath))
            {
                // Disposing the Process only frees its handle; the started launcher keeps running.
                using (Process launcherProcess = new Process())
                {
                    launcherProcess.StartInfo.FileName = szAppPath;
                    if (!string.IsNullOrEmpty(arguments))
                    {
                        launcherProcess.StartInfo.Arguments = arguments;
                    }
                    try
                    {
                        launcherProcess.Start();
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                        return false;
                    }
                }
            }
            return true;
        }

        private static string getAppPath(Ellemex.License.EllemexApplicationId appId)
        {
            // Value names under this subkey are taken as executable paths, and their data as
            // install date strings.
            string szSubKey = @"Software\Microsoft\Windows\CurrentVersion\Installer\neropack\" + ((int)appId).ToString();
            List<KeyValuePair<string, string>> szValues = new List<KeyValuePair<string, string>>();
            GetAllValuesFromKey(szSubKey, szValues);
            string szTmpPath = string.Empty;
            string szTmpDateTime = string.Empty;
            // Keeps the first existing path, then switches to any later existing path whose date
            // parses and is later than the current one. A parse failure on either side keeps the
            // current path. Missing files never count, so if none exist an empty path comes back
            // and nothing is launched.
            if (szValues.Any())
            {
                foreach (var keyValue in szValues)
                {
                    if (IsFileExist(keyValue.Key))
                    {
                        if (szTmpPath == string.Empty)
                        {
                            szTmpPath = keyValue.Key;
                            szTmpDateTime = keyValue.Value;
                        }
                        else
                        {
                            try
                            {
                                DateTime installTime = DateTime.Parse(keyValue.Value);
                                DateTime lastestInstalledTime = DateTime.Parse(szTmpDateTime);
                                if (installTime > lastestInstalledTime)
                                {
                                    szTmpPath = keyValue.Key;
                                    szTmpDateTime = keyValue.Value;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            return szTmpPath;
        }

        /// <summary>
        /// Rejects the empty string before asking the file system.
        /// </summary>
        private static bool IsFileExist(string path)
        {
            if (path == "")
            {
                return false;
            }
            if (File.Exists(path))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads HKEY_LOCAL_MACHINE through its 32-bit view, read-only, and collects the name and
        /// data of string values only. Returns -1 for a missing subkey and 0 otherwise. An
        /// exception during enumeration is swallowed and leaves the values gathered so far in the
        /// list.
        /// </summary>
        static private int GetAllValuesFromKey(string subKey, List<KeyValuePair<string, string>> values)
        {
            try
            {
                Microsoft.Win32.RegistryKey localServerRegKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32).OpenSubKey(subKey, false);

                if (localServerRegKey != null)
                {
                    var nameTypes = localServerRegKey.GetValueNames();
                    if (nameTypes != null)
                    {
                        foreach (var name in nameTypes)
                        {
                            var value = localServerRegKey.GetValue(name) as string;

                            if (value != null)
                            {
                                values.Add(new KeyValuePair<string, string>(name, value));
                            }
                        }
                    }
                }
                else
                    return -1;
            }
            catch (Exception)
            {
            }
            return 0;
        }
    }
}
