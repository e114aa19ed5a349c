namespace MiniHub
{
    using System;
    using System.Windows;
    using System.Diagnostics.CodeAnalysis;
    using Ellemex.Framework.UXLibrary.Controls;
    using Microsoft.Win32;
    using Ellemex.Framework.MediaLibrary.Helper;

    /// <summary>
    /// This class is used to show the informations once the 
    /// MediaBrowser is started for the first time.
    /// </summary>
    public partial class FirstStartInfoWindow : ToolWindow
    {
        private const string FirstStartRegistryKey = @"SOFTWARE\Ellemex\EllemexEZ\Ellemex MediaHome";
        private const string FirstStartRegistryValueName = "ShowMediaBrowserStandaloneFirstStartInfo";

        /// <summary>
        /// Default constructor.
        /// </summary>
        public FirstStartInfoWindow()
        {
            InitializeComponent();
            // The flag is cleared as soon as the window is constructed, not when OK is pressed.
            // The info therefore appears once per user even if the window is closed some other
            // way.
            ShallBeShown = false;
        }

        /// <summary>
        /// Value indicating whether the content shall be shown on startup.
        /// </summary>
        internal static bool ShallBeShown
        {
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Must not fail")]
            get
            {
                try
                {
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(FirstStartRegistryKey))
                    {
                        if (key == null)
                        {
                            // A missing key means nothing has been written for this user yet,
                            // which is treated as a first start.
                            return true;
                        }
                        object result = key.GetValue(FirstStartRegistryValueName);
                        // A missing value also counts as "show". The cast assumes a DWord; a value
                        // of any other kind throws here, and the catch below then answers false.
                        return result == null || (int)result != 0;
                    }
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                    // On any failure, report "don't show" so that a broken registry does not make
                    // the window pop up on every start.
                    return false;
                }
            }

            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Explorer must work anyway...")]
            set
            {
                try
                {
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(FirstStartRegistryKey))
                    {
                        if (key == null)
                        {
                            // CreateSubKey can return null; in that case the setting is silently
                            // not stored.
                            return;
                        }
                        // Stored as DWord 1/0, matching the (int) cast in the getter.
                        key.SetValue(FirstStartRegistryValueName, value ? 1 : 0, RegistryValueKind.DWord);
                    }
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                }
            }
        }

        /// <summary>
        /// Called whenever someone clicked on the "Launch source dirs wizard"
        /// hyperlink.
        /// </summary>
        /// <param name="sender">
        /// Hyperlink that got hit.
        /// </param>
        /// <param name="e">
        /// Event informations.
        /// </param>
        void hyperlink_Clicked(object sender, RoutedEventArgs e)
        {
            // Guard against starting a second wizard while one is still running.
            if (Elnolin.Sdk.Helper.FolderScanWizard.Instance.IsRunning == false)
            {
                Elnolin.Sdk.Helper.FolderScanWizard.Instance.Launch(null);

                // Don't show the wizard if he has been run before...
                if (Elnolin.Sdk.Helper.RegistryHelper.IsFolderScanDone == false)
                {
                    // Marked done right after launching, whether or not the user finishes the
                    // wizard.
                    Elnolin.Sdk.Helper.RegistryHelper.IsFolderScanDone = true;
                }
            }
        }

        /// <summary>
        /// Getter for the 2nd text in the window.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Used in binding")]
        public string Text2
        {
            get
            {
                string launcherName = Elnolin.Sdk.Helper.SolutionExplorerHelper.Launcher2019Name;
                if (String.IsNullOrEmpty(launcherName))
                {
                    return MiniHub.Resources.Strings.IDS_MINIHUB_FIRSTSTARTINFO_TEXT2_NO_LAUNCHER;
                }
                else
                {
                    // Replaces the "[NAME]" placeholder with the launcher name. For example, with
                    // the launcher name "Launcher", "Open [NAME]" becomes "Open Launcher". A null
                    // or empty name uses the text that has no placeholder instead.
                    return MiniHub.Resources.Strings.IDS_MINIHUB_FIRSTSTARTINFO_TEXT2_FORMAT.Replace("[NAME]", launcherName);
                }
            }
        }

        /// <summary>
        /// Called whenever the user clickes on the 'OK' button.
        /// </summary>
        /// <param name="sender">Has been clicked.</param>
        /// <param name="e">Event args.</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
