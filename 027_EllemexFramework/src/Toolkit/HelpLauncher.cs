/*
 * Finds and opens the help file of one installed application. LaunchHelp asks the solution
 * explorer for the install path and takes its folder. It then tries three file names in turn: the
 * asked culture, that culture's alternate from CultureInfoHelper, and the name without a culture.
 * The first path found is started through its shell file association. The result is false when
 * nothing is found, and a failed start becomes a HelpLauncherException carrying the native error
 * code.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Ellemex.Framework.Policy;
using Ellemex.License;
using SolutionExplorerCLI;

namespace Ellemex.Framework.Toolkit
{
    /// <summary>
    /// Opens the application's help file (&lt;name&gt;_&lt;culture&gt;.chm beside the installed
    /// application) in the asked culture, its alternate, or without a culture.
    /// </summary>
    internal class HelpLauncher
    {
        private const string HelpExtension = ".chm";

        private readonly EllemexApplicationId appId;
        private readonly HelpPathHelper helpPathHelper;
        private readonly CultureInfoHelper cultureInfoHelper;
        private readonly SolutionExplorer solutionExplorer;

        public HelpLauncher(EllemexApplicationId appId, string appName, CultureInfoHelper cultureInfoHelper, SolutionExplorer solutionExplorer)
        {
            this.appId = appId;
            helpPathHelper = new HelpPathHelper(appName);
            this.cultureInfoHelper = cultureInfoHelper;
            this.solutionExplorer = solutionExplorer;
        }

        public bool LaunchHelp(CultureInfo culture)
        {
            var helpFolder = GetHelpFolder();
            var path = helpPathHelper.GetHelpFilePath(helpFolder, culture, HelpExtension);
            // The alternate is tried only for a real culture and only when a helper was given; a
            // null culture goes straight to the culture-free name.
            if (path == null && culture != null && cultureInfoHelper != null)
            {
                path = helpPathHelper.GetHelpFilePath(helpFolder, cultureInfoHelper.GetAlternateCulture(culture), HelpExtension);
            }
            if (path == null)
            {
                path = helpPathHelper.GetHelpFilePath(helpFolder, null, HelpExtension);
            }
            if (path == null)
            {
                Logger.WarnFormat("No help file found for application {0}", appId);
                return false;
            }
            try
            {
                Process.Start(path);
                return true;
            }
            catch (Win32Exception ex)
            {
                // The native error code is written as invariant digits, e.g. 2 becomes "2", so it
                // reads the same under any UI culture.
                throw new HelpLauncherException("Starting the help failed", ex.NativeErrorCode.ToString(CultureInfo.InvariantCulture), HelpLauncherExceptionReason.InternalError);
            }
        }

        private string GetHelpFolder()
        {
            try
            {
                // Returns null rather than throwing when there is no explorer or the application
                // is not installed. GetHelpFilePath is then called with a null folder.
                if (solutionExplorer == null || !solutionExplorer.IsInstalledApp((int)appId))
                {
                    return null;
                }
                var info = solutionExplorer[(int)appId];
                // For example, an installation path of C:\Apps\Tool\tool.exe gives C:\Apps\Tool.
                return info == null || string.IsNullOrEmpty(info.InstallationPath) ? null : Path.GetDirectoryName(info.InstallationPath);
            }
            catch (SEGenericException ex)
            {
                // Only the explorer's own exception is swallowed here; any other exception reaches
                // LaunchHelp's caller.
                Logger.Error("Communication to solution explorer failed", ex);
                return null;
            }
        }
    }
}
