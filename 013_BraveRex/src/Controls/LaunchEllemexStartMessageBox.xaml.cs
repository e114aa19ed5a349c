/*
 * A dialog that offers to start a launcher program found through the registry, and that opens a
 * help page when web links are allowed. getAppPath calls GetAllValuesFromKey to read the string
 * values under an installer subkey of HKEY_LOCAL_MACHINE. It treats each value name as a file path
 * and each value's data as an install date, and returns the existing file with the latest date.
 * LaunchEllemexStart runs that file with optional arguments; the Start button calls it and then
 * closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;

namespace BraveRex.Controls
{
    /// <summary>
    /// LaunchEllemexStartMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class LaunchEllemexStartMessageBox : Window
    {
        /// <summary>
        /// DataContext is the window itself, so bindings in its markup resolve against its own
        /// properties.
        /// </summary>
        public LaunchEllemexStartMessageBox()
        {
            this.DataContext = this;
            InitializeComponent();
        }

        public bool CanShowFAQButton
        {
            get
            {
                return BraveRexHelper.CanOpenWebLink;
            }
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            if (BraveRexHelper.CanOpenWebLink)
            {
                // The match is exact on the de-DE culture name, so other German cultures such as
                // de-AT get the default page.
                if (CultureInfo.CurrentUICulture.Name == "de-DE")
                    Process.Start("https://knowhow.example/?p=19436&lang=de");
                else
                    Process.Start("https://knowhow.example/?p=18771");
            }
        }

        private void StartButton_Click(object sender, RoutedEventArgs e)
        {
            LaunchEllemexStart(null);
            Close();
        }

        /// <summary>
        /// Returns false only when Process.Start throws. When no launcher path is found, or the
        /// file is missing, nothing runs and the result is still true. Disposing the Process
        /// releases its handle but leaves the started program running.
        /// </summary>
        public static bool LaunchEllemexStart(string arguments)
        {
            string szAppPath = getAppPath(Ellemex.License.EllemexApplicationId.EllemexApp_EllemexLauncher2019);
            if (!szAppPath.IsNullOrEmpty() && File.Exists(szAppPath))
            {
                using (Process launcherProcess = new Process())
                {
                    launcherProcess.StartInfo.FileName = szAppPath;
                    if (!arguments.IsNullOrEmpty())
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
            // The subkey name ends in the numeric value of the application id.
            string szSubKey = @"Software\Microsoft\Windows\CurrentVersion\Installer\neropack\" + ((int)appId).ToString();
            List<KeyValuePair<string, string>> szValues = new List<KeyValuePair<string, string>>();
            GetAllValuesFromKey(szSubKey, szValues);
            string szTmpPath = string.Empty;
            string szTmpDateTime = string.Empty;
            // The first existing file becomes the current choice. A later existing file replaces
            // it only if both data strings parse as dates and its date is later; if either fails
            // to parse, the current choice is kept. Example: if paths A and B both exist and B's
            // date is after A's, B is returned. If no listed file exists, an empty string is
            // returned.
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
        /// Opens the subkey read-only in the 32-bit view of HKEY_LOCAL_MACHINE and appends each
        /// value whose data is a string, skipping other value kinds. Returns -1 if the subkey is
        /// missing and 0 otherwise, including when an exception was swallowed. In that case the
        /// list keeps whatever was added before the exception.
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
