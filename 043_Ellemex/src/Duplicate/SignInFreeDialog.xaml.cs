/*
 * Modal dialog that offers to sign in or to go on without signing in. Sign-in starts a separate
 * launcher program and closes the dialog with DialogResult true; the other button closes it with
 * false. The launcher is found through getAppPath, which reads every value under an installer
 * registry key for the given application id. It keeps only value names that point to existing
 * files and picks the one with the latest date. When the dialog is opened for a trial, the second
 * button reads as continuing for free; otherwise it reads as cancel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using Ellemex.DuplicateManager;
using Ellemex.License;

namespace Ellemex.Duplicate
{
    public partial class SignInFreeDialog : Window
    {
        private bool isFree;
        private bool isTrial;
        public SignInFreeDialog(bool free, bool trial)
        {
            // Setting DataContext to the dialog itself lets the XAML bind to CanShowFreeButton.
            DataContext = this;
            InitializeComponent();
            isFree = free;
            isTrial = trial;
            if (isTrial)
            {
                 btnFree.Content = Ellemex.Duplicate.Resources.Strings.IDS_FREE_CONTINUE;
            }
            else
            {
                btnFree.Content = Ellemex.Duplicate.Resources.Strings.IDS_CANCEL;
            }
        }

        /// <summary>
        /// Always true, so the XAML binding always shows the free button.
        /// </summary>
        public bool CanShowFreeButton
        {
            get { return true; }
        }

        /// <summary>
        /// The launch result is ignored, so the dialog closes with true even if no launcher was
        /// found or it failed to start.
        /// </summary>
        private void btnSignIn_Click(object sender, RoutedEventArgs e)
        {
            LaunchEllemexStart(null);
            CloseDialog(true);
        }

        private void btnFree_Click(object sender, RoutedEventArgs e)
        {
            CloseDialog(false);
        }

        /// <summary>
        /// DialogResult can be set only on a window opened with ShowDialog.
        /// </summary>
        private void CloseDialog(bool result)
        {
            DialogResult = result;
            Close();
        }

        /// <summary>
        /// Returns false only when Process.Start throws. A path that is empty or missing returns
        /// true without starting anything. Arguments are set only when non-empty. The Process
        /// object is disposed after start, but the program it started keeps running.
        /// </summary>
        public static bool LaunchEllemexStart(string arguments)
        {
            var p = getAppPath(EllemexApplicationId.EllemexApp_EllemexLauncher2019);
            if (!string.IsNullOrEmpty(p))
            {
                if (File.Exists(p))
                {
                    using (var process = new Process())
                    {
                        process.StartInfo.FileName = p;
                        if (!string.IsNullOrEmpty(arguments))
                            process.StartInfo.Arguments = arguments;
                        try
                        {
                            process.Start();
                        }
                        catch (Exception e)//启动指定应用失败
                        {
                            MHStackTrace.Instance.Trace(e);
                            return false;
                        }
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Each registry value name is a file path, and its data is a date string. The first
        /// existing file is taken as the starting choice. A later entry replaces it only if both
        /// dates parse and the new date is strictly later; a parse failure keeps the current
        /// choice. Example: A dated earlier and B dated later gives B. The result is an empty
        /// string when nothing matches.
        /// </summary>
        private static string getAppPath(EllemexApplicationId appId)
        {
            // Convert.ToInt32 turns the enum into its numeric value, which names the subkey.
            string subKey = @"Software\Microsoft\Windows\CurrentVersion\Installer\neropack\" +
                            Convert.ToInt32(appId).ToString();
            List<KeyValuePair<string, string>> appPaths = new List<KeyValuePair<string, string>>();
            GetAllValuesFromKey(subKey, appPaths);
            string filePath = string.Empty;
            string installDate = string.Empty;
            if (appPaths.Any())
            {
                foreach (KeyValuePair<string, string> keyValuePair in appPaths)
                {
                    if (IsFileExist(keyValuePair.Key))
                    {
                        if (filePath == string.Empty)
                        {
                            filePath = keyValuePair.Key;
                            installDate = keyValuePair.Value;
                        }
                        else
                        {
                            try
                            {
                                DateTime newDate = DateTime.Parse(keyValuePair.Value);
                                DateTime oldDate = DateTime.Parse(installDate);
                                if (newDate > oldDate)
                                {
                                    filePath = keyValuePair.Key;
                                    installDate = keyValuePair.Value;
                                }
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                }
            }
            return filePath;
        }

        private static bool IsFileExist(string path)
        {
            if (path == "")
                return false;
            else if (File.Exists(path))
                return true;

            return false;
        }


        // Returns -1 if the subkey does not exist.
        // Builds a list of all values in the key.
        private static int GetAllValuesFromKey(string subKey, List<KeyValuePair<string, string>> values)
        {
            RegistryKey key;
            try
            {
                key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(subKey);

                if (key != null)
                {
                    var valueNames = key.GetValueNames();
                    if (valueNames != null)
                    {
                        foreach (var valueName in valueNames)
                        {
                            string valueValue = key.GetValue(valueName) as String;

                            if (valueValue != null)
                                values.Add(new KeyValuePair<string, string>(valueName, valueValue));
                        }
                    }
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
