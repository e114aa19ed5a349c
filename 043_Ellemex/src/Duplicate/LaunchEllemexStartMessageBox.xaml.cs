/*
 * Dialog that offers to start the launcher application; it runs a feature license check once to
 * decide whether the FAQ button shows, and its hyperlink opens a help page chosen by UI culture.
 * The static LaunchEllemexStart finds the executable through getAppPath. getAppPath collects path
 * and date pairs from a registry key via GetAllValuesFromKey and keeps the existing path with the
 * latest date. LaunchEllemexStart then starts that path with optional arguments and traces any
 * start failure.
 */
using Ellemex.DuplicateManager;
using Ellemex.License;
using TorsaLia;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Ellemex.Duplicate
{
    /// <summary>
    /// Interaction logic for LaunchEllemexStartMessageBox.xaml
    /// </summary>
    public partial class LaunchEllemexStartMessageBox:Window
    {
        #region Constructors
        /// <summary>
        /// Filled on the first read of CanOpenWebLink; later reads reuse the cached license result,
        /// which every instance shares.
        /// </summary>
        private static bool? canOpenWebLink;
        public static bool CanOpenWebLink
        {
            get
            {
                if (!canOpenWebLink.HasValue)
                {
                    canOpenWebLink = EllemexLicenseWrap.License_Check((int)EllemexApplicationId.EllemexApp_NKH, (int)EllemexFeatureId.KnowHow_WEB);
                }

                return canOpenWebLink.Value;
            }
        }

        public LaunchEllemexStartMessageBox()
        {
            // The window is its own data context, so CanShowFAQButton is available to its
            // bindings.
            this.DataContext = this;

            InitializeComponent();
        }

        public bool CanShowFAQButton
        {
            get
            {
                return CanOpenWebLink;
            }
        }


        void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Exact name match: only de-DE gets the German page, while de-AT or de-CH take the
            // other branch.
            if (System.Globalization.CultureInfo.CurrentUICulture.Name == @"de-DE")
            {
                Process.Start(@"https://help.example/?p=19436&lang=de");
            }
            else
            {
                Process.Start(@"https://help.example/?p=18771");
            }
        }

        void StartButton_Click(object sender, RoutedEventArgs e)
        {
            // The launch result is ignored; the dialog closes either way.
            LaunchEllemexStart(null);
            this.Close();
        }

        public static bool LaunchEllemexStart(string arguments)
        {
            string appPath = getAppPath(EllemexApplicationId.EllemexApp_EllemexLauncher2019);
            if (!string.IsNullOrEmpty(appPath) && File.Exists(appPath))
            {
                // Disposing the Process object frees only its handle; the started program keeps
                // running.
                using (Process ellemexStartProcess = new Process())
                {
                    ellemexStartProcess.StartInfo.FileName = appPath;
                    if (!string.IsNullOrEmpty(arguments))
                    {
                        ellemexStartProcess.StartInfo.Arguments = arguments;
                    }

                    // A start failure is traced and reported as false.
                    try
                    {
                        ellemexStartProcess.Start();
                        return true;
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

        /// <summary>
        /// Reads the 32-bit registry view of HKLM at a key ending in the numeric application id,
        /// treating each value name as a file path and its string data as a date. Of the paths that
        /// exist, the one whose date parses latest wins. If A has the earlier date and B the later
        /// one and both exist, B is chosen; if B's file is missing, A is chosen. Returns empty when
        /// no listed path exists.
        /// </summary>
        private static string getAppPath(EllemexApplicationId appId)
        {
            string keyStartWith = @"Software\Microsoft\Windows\CurrentVersion\Installer\neropack\" + ((int)appId).ToString();
            List<KeyValuePair<string, string>> singleResultList = new List<KeyValuePair<string, string>>();
            GetAllValuesFromKey(keyStartWith, singleResultList);

            string appPath = String.Empty;
            string appDateTime = String.Empty;
            if (singleResultList.Any())
            {
                foreach (KeyValuePair<string, string> appPathPair in singleResultList)
                {
                    if (IsFileExist(appPathPair.Key))
                    {
                        // The first existing path is taken without parsing its date, so a single
                        // candidate wins even when its date cannot be read.
                        if (appPath == string.Empty)
                        {
                            appPath = appPathPair.Key;
                            appDateTime = appPathPair.Value;
                            continue;
                        }

                        // Parsing uses the current culture; if either date fails to parse, the
                        // current choice stays.
                        try
                        {
                            DateTime appPathDateTime = DateTime.Parse(appPathPair.Value);
                            DateTime appDateTimeDate = DateTime.Parse(appDateTime);

                            if (appPathDateTime > appDateTimeDate)
                            {
                                appPath = appPathPair.Key;
                                appDateTime = appPathPair.Value;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            return appPath;
        }

        private static bool IsFileExist(string path)
        {
            if (path == "")
                return false;

            if (File.Exists(path))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Collects only entries whose data is a string. Returns -1 when the key is missing and 0
        /// otherwise, including when an exception ends the read early, in which case the pairs
        /// already added remain.
        /// </summary>
        private static int GetAllValuesFromKey(string subKey, List<KeyValuePair<string, string>> values)
        {
            try
            {
                var key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32).OpenSubKey(subKey, false);
                if (key != null)
                {
                    var valuNames = key.GetValueNames();
                    if (valuNames != null)
                    {
                        foreach (var valueName in valuNames)
                        {
                            var val = key.GetValue(valueName) as string;
                            if (val != null)
                            {
                                values.Add(new KeyValuePair<string, string>(valueName, val));
                            }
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

        #endregion
    }
}
