/*
 * Looks up installed Ellemex applications through a SolutionExplorer created for the current
 * license's application id, and builds license checks on top. GetEllemexApplicationPath returns
 * the recorded installation path only when the app is registered as installed and that path exists
 * as a file; otherwise it returns an empty string. IsApplicationInstalled turns that into a bool,
 * and IsEllemexKnowHowPlusValid combines it with the Windows Store and license checks. Exceptions
 * from the lookup are logged and end in the empty result.
 */
using System;
using Ellemex.License;
using SolutionExplorerCLI;
using BackItUp.NLogger;

namespace BackItUp.Infrastructure.EllemexAPIWrapper
{
    public class EllemexHelper
    {
        public static string GetEllemexApplicationPath(EllemexApplicationId applicationID)
        {
            LogHelper.UILogger.DebugFormat("GetEllemexApplicationPath applicationID:{0}", applicationID.ToString());

            SolutionExplorer solutioExplorer = null;
            try
            {
                // The explorer is created on each call from EllemexLicenseManager's ApplicationId,
                // not from the id being looked up, and nothing is cached between calls.
                solutioExplorer = SEFactory.CreateSolutionExplorerInstance((int)EllemexLicenseManager.Instance.ApplicationId);

                if (solutioExplorer != null && solutioExplorer.IsInstalledApp((int)applicationID))
                {
                    ApplicationInstallationInfo appInstalled = solutioExplorer[(int)applicationID];
                    if (appInstalled != null)
                    {
                        string installedPath = appInstalled.InstallationPath;
                        // This is AlphaFS File.Exists, so a registered app whose path is missing
                        // or names a directory counts as not found.
                        if (Alphaleonis.Win32.Filesystem.File.Exists(installedPath))
                        {
                            LogHelper.UILogger.DebugFormat("application found, path is {0}", installedPath);
                            return installedPath;
                        }
                    }
                }
            }
            catch (SEInternalErrorException ex)
            {
                // All three handlers only log, so any exception falls through to the empty result
                // below.
                LogHelper.UILogger.Debug("GetEllemexApplicationPath SEInternalErrorException", ex);
            }
            catch (SEGenericException ex)
            {
                LogHelper.UILogger.Debug("GetEllemexApplicationPath SEGenericException", ex);
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("GetEllemexApplicationPath Exception", ex);
            }

            LogHelper.UILogger.Debug("Cannot found application by id");
            return string.Empty;
        }

        public static bool IsApplicationInstalled(EllemexApplicationId applicationID)
        {
            // An app that is registered but whose file was deleted gives an empty string, and so
            // false.
            return !string.IsNullOrEmpty(GetEllemexApplicationPath(applicationID));
        }

        public static bool IsEllemexKnowHowPlusValid()
        {
            // The checks stop at the first failure: under the Windows Store strategy neither the
            // license nor the installation is examined.
            if (Utilities.Generation.GenerationManager.Instance.IsWindowsStoreStrategy)
                return false;

            if (!EllemexLicenseManager.Instance.IsValidForNKH())
            {
                return false;
            }

            if (!EllemexHelper.IsApplicationInstalled(EllemexApplicationId.Application_EllemexKnowHow))
            {
                return false;
            }

            return true;
        }

        #region Ellemex License Helper Methods
        /// <summary>
        /// Same lookup as GetEllemexApplicationPath but for the fixed id 63, without logging a hit;
        /// returns an empty string when not found.
        /// </summary>
        public static string GetNCCInstalledPath()
        {
            // Set only after the file check passes, so every failure path returns an empty string.
            string installedPath = string.Empty;
            SolutionExplorer solutioExplorer = null;
            try
            {
                solutioExplorer = SEFactory.CreateSolutionExplorerInstance((int)EllemexLicenseManager.Instance.ApplicationId);

                if (solutioExplorer != null && solutioExplorer.IsInstalledApp(63))
                {
                    ApplicationInstallationInfo appInstalled = solutioExplorer[63];
                    if (appInstalled != null)
                    {
                        string ret = appInstalled.InstallationPath;
                        if (Alphaleonis.Win32.Filesystem.File.Exists(ret))
                        {
                            installedPath = ret;
                        }
                    }
                }
            }
            catch (SEInternalErrorException ex)
            {
                LogHelper.UILogger.Debug("GetNCCInstalledPath SEInternalErrorException", ex);
            }
            catch (SEGenericException ex)
            {
                LogHelper.UILogger.Debug("GetNCCInstalledPath SEGenericException", ex);
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("GetNCCInstalledPath Exception", ex);
            }

            return installedPath;
        }

        #endregion

    }
}
