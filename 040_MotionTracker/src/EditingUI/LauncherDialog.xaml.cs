/*
 * A modal dialog that offers to start an external application and finds that application's
 * executable through the registry. Launching goes through LaunchEllemexStart, which asks
 * getAppPath for a path. getAppPath gets name/value pairs from GetAllValuesFromKey and picks among
 * them with IsFileExist. LaunchEllemexStart is static, so other code can also call it without
 * showing the dialog.
 */
using CommonUI.Controls;
using Microsoft.Win32;
using SelleVan.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;


namespace MotionTracker.EditingUI
{
    public partial class LauncherDialog : ShellDialogWindow
    {
        public LauncherDialog()
        {
            InitializeComponent();

            // Binding to the window itself lets the XAML read NotAvailableText and LaunchText
            // directly.
            DataContext = this;
            Owner = System.Windows.Application.Current.MainWindow;

            // The placeholder token in each resource string is replaced with a fixed display name.
            NotAvailableText = MTResources.Strings.GetString("idsNotAvailable").Replace("[ELLEMEX_START]", "Ellemex Start");
            LaunchText = MTResources.Strings.GetString("EditingUI.StartEllemexStart").Replace("[ELLEMEX_START]", "Ellemex Start");
        }

        public string NotAvailableText
        {
            get;
            set;
        }

        public string LaunchText
        {
            get;
            set;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing without the OK button leaves DialogResult unset, so it is forced to false
            // and ShowDialog returns false rather than null.
            if (!DialogResult.HasValue)
            {
                DialogResult = false;
            }
            base.OnClosing(e);
        }

        #region - button event-


        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // A null argument means no command-line arguments are set, and the dialog result is
            // true whatever the launch returns.
            LaunchEllemexStart(null);
            DialogResult = true;
            Close();
        }

        #endregion

        #region - Methods -
        public static bool LaunchEllemexStart(string arguments)
        {
            // The number is appended to the registry subkey path that getAppPath reads.
            string appPath = getAppPath(213);

            if (!string.IsNullOrEmpty(appPath) && File.Exists(appPath))
            {
                using (Process t = new Process())
                {
                    t.StartInfo.FileName = appPath;
                    if (!string.IsNullOrEmpty(arguments))
                    {
                        t.StartInfo.Arguments = arguments;
                    }
                    try
                    {
                        // The method returns false only when Start throws; the exception is traced
                        // first.
                        if (t.Start()) return true;
                    }
                    catch (System.Exception e)
                    {
                        NVTrace.ExceptionOutput(e);
                        return false;
                    }
                }
            }

            return true;
        }

        private static string getAppPath(int appId)
        {
            const string NEROPACK_REGISTRY_KEY = @"Software\Microsoft\Windows\CurrentVersion\Installer\neropack\";

            List<KeyValuePair<string, string>> AllValues = new List<KeyValuePair<string, string>>();
            // The int result of GetAllValuesFromKey is ignored, so a missing key just leaves
            // AllValues empty and an empty string is returned.
            GetAllValuesFromKey(NEROPACK_REGISTRY_KEY + appId, AllValues);

            string fileName = string.Empty;
            string pathname = string.Empty;

            if (AllValues.Any())
            {
                // Each value name is treated as a file path and its data as a date string. The
                // first existing file is chosen, and a later existing file replaces it only if its
                // date parses as later. If either date fails to parse, the exception is swallowed
                // and the earlier choice stays.
                foreach (var kvp in AllValues)
                {
                    if (IsFileExist(kvp.Key))
                    {
                        if (fileName == string.Empty)
                        {
                            fileName = kvp.Key;
                            pathname = kvp.Value;
                        }
                        else
                        {
                            try
                            {
                                DateTime date1 = DateTime.Parse(kvp.Value);
                                DateTime date2 = DateTime.Parse(pathname);

                                if (date1 > date2)
                                {
                                    fileName = kvp.Key;
                                    pathname = kvp.Value;
                                }
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    }
                }
            }

            return fileName;
        }

        private static bool IsFileExist(string path)
        {
            if (path == "") return false;

            if (File.Exists(path)) return true;
            else return false;
        }

        private static int GetAllValuesFromKey(string subKey, List<KeyValuePair<string, string>> values)
        {
            try
            {
                // Opens HKLM through the 32-bit view, read-only.
                RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                    RegistryView.Registry32).OpenSubKey(subKey, false);

                if (rk != null)
                {
                    foreach (string valueName in rk.GetValueNames())
                    {
                        // Only string-typed values are collected; other value kinds are skipped.
                        string value = rk.GetValue(valueName) as string;
                        if (value != null)
                        {
                            values.Add(new KeyValuePair<string, string>(valueName, value));
                        }
                    }
                }
                else
                {
                    // A missing key returns -1. Any exception is swallowed and returns 0, the same
                    // as success, with whatever values were added so far.
                    return -1;
                }
            }
            catch (System.Exception)
            {
            }

            return 0;
        }
        #endregion
    }
}
