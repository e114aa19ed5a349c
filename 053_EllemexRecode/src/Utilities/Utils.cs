using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Ellemex.License;
using Ellemex.Recode.Helper;
using SolutionExplorerCLI;

namespace Ellemex.Recode.Utilities
{
    /// <summary>
    /// Where the maker's other applications are installed (from the solution explorer), and the
    /// language settings the program passes on.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The installed application's path when that file exists, otherwise an empty string.
        /// </summary>
        public static string GetEllemexApplicationPath(EllemexApplicationId applicationId)
        {
            try
            {
                var se = SEFactory.CreateSolutionExplorerInstance((int)App.EllemexAppId);
                if (se != null && se.IsInstalledApp((int)applicationId))
                {
                    var info = se[(int)applicationId];
                    if (info != null && File.Exists(info.InstallationPath))
                    {
                        return info.InstallationPath;
                    }
                }
            }
            catch (SEInternalErrorException)
            {
            }
            return string.Empty;
        }

        public static bool IsApplicationInstalled(EllemexApplicationId applicationId)
        {
            return !string.IsNullOrEmpty(GetEllemexApplicationPath(applicationId));
        }

        /// <summary>
        /// The installed application's file version, or an empty string when it is not installed.
        /// </summary>
        public static string GetEllemexApplicationVersion(EllemexApplicationId applicationId)
        {
            var path = GetEllemexApplicationPath(applicationId);
            if (path.Length == 0)
            {
                return string.Empty;
            }
            return System.Diagnostics.FileVersionInfo.GetVersionInfo(path).FileVersion ?? string.Empty;
        }

        public static string GetCurrentLanguageName()
        {
            return Thread.CurrentThread.CurrentCulture.Name;
        }

        /// <summary>
        /// The subtitle language tag of the user interface language: its three-letter Windows
        /// code (e.g. "ENU", "DEU").
        /// </summary>
        public static string GetDefaultTagForSubtitles()
        {
            return CultureInfo.CurrentUICulture.ThreeLetterWindowsLanguageName;
        }

        /// <summary>
        /// Installs the AI upscaling filter for the graphics card through Ellemex Start.
        /// </summary>
        public static void InstallAIComponents(string aiDevice)
        {
            LicenseHelper.InstallVSR(EllemexApplicationId.AISRRunTimeFilter);
        }
    }
}
