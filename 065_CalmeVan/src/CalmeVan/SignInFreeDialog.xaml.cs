/*
 * Sign-in prompt: the sign-in button starts an installed launcher and closes with DialogResult
 * true, while the other button closes with false and takes its caption from the trial flag.
 * LaunchEllemexStart finds the launcher through getAppPath. That method reads every string value
 * under an application-specific HKLM key in the 32-bit registry view, treats each value name as a
 * file path and its data as a date, and keeps the existing file with the latest parsable date. The
 * process is started only when that path still exists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Ellemex.License;

namespace CalmeVan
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
            this.isFree = free;
            this.isTrial = trial;
            // Trial users see a continue caption and others a cancel caption; both go through
            // btnFree_Click and return false.
            if (isTrial)
            {
                btnFree.Content = CalmeVan.Resources.Strings.IDS_FREE_CONTINUE;
            }
            else
            {
                btnFree.Content = CalmeVan.Resources.Strings.IDS_CANCEL;
            }
        }

        public bool CanShowFreeButton
        {
            get
            {
                return true;
            }
        }

        private void btnSignIn_Click(object sender, RoutedEventArgs e)
        {
            LaunchEllemexStart(null);
            // The launch result is not checked, so the dialog reports true either way.
            this.CloseDialog(true);
        }

        private void btnFree_Click(object sender, RoutedEventArgs e)
        {
            this.CloseDialog(false);
        }

        private void CloseDialog(bool result)
        {
            // Setting DialogResult requires the window to have been opened with ShowDialog; WPF
            // throws InvalidOperationException otherwise.
            this.DialogResult = result;
            this.Close();
        }

        /// <summary>
        /// Closing through the title bar sets no DialogResult, so ShowDialog returns false, the
        /// same as with the free button.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void TitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        public static bool LaunchEllemexStart(string arguments)
        {
            String EllemexStart = getAppPath(EllemexApplicationId.EllemexApp_EllemexLauncher2019);

            // Nothing is started when no registered path exists. The method returns false only
            // when Process.Start throws, and true otherwise.
            if (!String.IsNullOrEmpty(EllemexStart) && System.IO.File.Exists(EllemexStart))
            {
                using (Process p = new Process())
                {
                    p.StartInfo.FileName = EllemexStart;
                    if (!String.IsNullOrEmpty(arguments))
                    {
                        p.StartInfo.Arguments = arguments;
                    }
                    try
                    {
                        p.Start();
                    }
                    catch(Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                        return false;
                    }
                }
            }

            return true;
        }

        private static String getAppPath(EllemexApplicationId appId)
        {
            string subKey = "Software\\Microsoft\\Windows\\CurrentVersion\\Installer\\neropack\\" + ((int)(appId)).ToString();
            var values = new List<KeyValuePair<string, string>>();
            GetAllValuesFromKey(subKey, values);

            var resPath = string.Empty;
            var resDate = string.Empty;

            if (values.Any())
            {
                foreach (var v in values)
                {
                    // The first existing file is taken as-is; a later one replaces it only when
                    // both dates parse and the new date is greater. If the kept entry's date does
                    // not parse, each comparison throws and is swallowed, so that first file wins.
                    if (IsFileExist(v.Key))
                    {
                        if (resPath == string.Empty)
                        {
                            resPath = v.Key;
                            resDate = v.Value;
                        }
                        else
                        {
                            try
                            {
                                DateTime dateV = DateTime.Parse(v.Value);
                                DateTime dateCmp = DateTime.Parse(resDate);
                                if (dateV > dateCmp)
                                {
                                    resPath = v.Key;
                                    resDate = v.Value;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            return resPath;
        }

        private static bool IsFileExist(string path)
        {
            if (path == "")
            {
                return false;
            }
            else
            {
                if (System.IO.File.Exists(path))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        private static int GetAllValuesFromKey(string subKey, List<KeyValuePair<string, string>> values)
        {
            try
            {
                // The 32-bit view is opened explicitly so that a 64-bit process reads the same
                // registry location a 32-bit one would.
                var rk32 = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                var key = rk32.OpenSubKey(subKey, false);
                if (key != null)
                {
                    var valueNames = key.GetValueNames();
                    if (valueNames != null)
                    {
                        foreach (var name in valueNames)
                        {
                            var value = key.GetValue(name) as string;
                            if (value != null)
                            {
                                values.Add(new KeyValuePair<string, string>(name, value));
                            }
                        }
                    }
                    // Return codes are 0 when the key was read or an exception occurred, and -1
                    // when the key is missing; getAppPath ignores them and relies on the list.
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception)
            {
            }
            return 0;
        }
    }
}
