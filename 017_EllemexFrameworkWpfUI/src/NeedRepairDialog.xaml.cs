/*
 * Shows a repair prompt titled with the given application name. The Repair Now button looks up a
 * hard-coded application id through a SolutionExplorer instance and, if that application is
 * installed with an existing path, starts it as a process before closing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Ellemex.Framework.UXLibrary.Controls;
using SolutionExplorerCLI;

namespace Ellemex.Framework.Wpf.UI
{
    /// <summary>
    /// Interaction logic for NeedRepairDialog.xaml
    /// </summary>
    public partial class NeedRepairDialog : ToolWindow
    {
        public NeedRepairDialog(string appName)
        {
            InitializeComponent();
            AppTitle = appName;
            // AppTitle raises no change notification, so it is assigned before DataContext to be
            // visible when the bindings first read it.
            DataContext = this;
        }

        public string AppTitle { get; set; }

        private void btnRepairNow_Click(object sender, RoutedEventArgs e)
        {
            SolutionExplorer se = null;
            try
            {
                int appId = 213;
                se = SEFactory.CreateSolutionExplorerInstance(appId);
                // If the instance is null, the id is not installed, the info is null, or the path
                // is empty or missing, the launch is skipped without error.
                if (se != null && se.IsInstalledApp(appId))
                {
                    ApplicationInstallationInfo appNSS = se[appId];
                    if (appNSS != null)
                    {
                        string nssPath = appNSS.InstallationPath;
                        if (!string.IsNullOrEmpty(nssPath) && File.Exists(nssPath))
                        {
                            Process.Start(nssPath);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }

            // This runs whether or not the launch happened, because any exception above is
            // swallowed, so this button always ends the dialog with true.
            DialogResult = true;
            Close();
        }
    }
}
