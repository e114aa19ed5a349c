/*
 * Gathers installation facts about the product and its companion packages from SolutionExplorer
 * and exposes them through a lazily created singleton. The private constructor runs once, reads
 * the media hub path, the application version and folders derived from other applications'
 * installation paths, and stores them for the read-only properties. Lookups by application id
 * create a fresh explorer on each call and count an application as installed only when its
 * reported file exists. The static helpers combine these lookups to list missing content ids and
 * then start the launcher with them, or open a web link.
 */
using SelleVan.Resource;
using SolutionExplorerCLI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;


namespace SelleVan.Common
{
    public class EllemexSolution
    {
        private static EllemexSolution _ellemexSolution;
        private static readonly object _lock = new object();

        private bool _isMediaHubInstalled;
        private string _mediaHubPath;
        private string _nvVersion;

        private string _basicPiPPackageInstallationPath = string.Empty;
        private string _basicBackgroundImageInstallationPath = string.Empty;

        private string _companyAddress;
        private string _copyRight;
                                        
        private string _tradeMark;
        private string _applicationName;

        private IList<string> _basicFontPackageInstallationPathList = new List<string>();

        private EllemexSolution()
        {
            try
            {
                // If an explorer call throws SEGenericException, fields already set keep their
                // values. The rest keep their initial values, such as empty paths and an empty
                // font list. The instance is still created either way.
                SolutionExplorer solutionExplorer = SEFactory.CreateSolutionExplorerInstance(409);

                GetMediaHubPath(solutionExplorer);

                ApplicationInstallationInfo appInfo = solutionExplorer[409];
                _nvVersion = appInfo.AppVersion;        

                _basicPiPPackageInstallationPath = solutionExplorer[120].InstallationPath;
                // Removing from the last backslash drops the final path segment. For example,
                // "C:\Apps\Pkg\x.exe" gives "C:\Apps\Pkg", and the PiP folder becomes
                // "C:\Apps\Pkg\PiPWizard\". The installation path must contain a backslash for
                // this to work.
                string visionInstallFolder = _basicPiPPackageInstallationPath.Remove(_basicPiPPackageInstallationPath.LastIndexOf('\\'));
                _basicPiPPackageInstallationPath = visionInstallFolder + "\\PiPWizard\\";

                _basicBackgroundImageInstallationPath = visionInstallFolder + "\\GraphicObjects\\Backgrounds\\";

                _basicFontPackageInstallationPathList.Clear();
                // Only ids the explorer reports as installed contribute an entry. Each contributes
                // its parent folder plus "\Fonts\". Duplicates are skipped, so two ids that share
                // a folder add a single entry.
                List<int> applicationIdList = new List<int>() { 94, 195, 
                    196, 227 };

                foreach(int id in applicationIdList)
                {
                    if (solutionExplorer.IsInstalledApp(id))
                    {
                        string fontsInstallationPath = solutionExplorer[id].InstallationPath;
                        fontsInstallationPath = fontsInstallationPath.Remove(fontsInstallationPath.LastIndexOf('\\'));
                        fontsInstallationPath += "\\Fonts\\";
                        if (! _basicFontPackageInstallationPathList.Contains(fontsInstallationPath))
                        {
                            _basicFontPackageInstallationPathList.Add(fontsInstallationPath);
                        }
                     }
                }                                
             }
            catch (SEGenericException SEGenericEx)
            {
                NVTrace.ExceptionOutput(SEGenericEx);
            }
            catch (TypeInitializationException)
            {
                // The message tells the user that the explorer library could not be found. The
                // fields keep their initial values and the instance is still returned.
                MessageBox.Show("Cannot find SolutionExplorer.dll.\r\n\r\nPlease reinstall the application.", "Ellemex Video", 
                                MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            return;
        }

        public static EllemexSolution Instance
        {
            get
            {
                // The null check is repeated inside the lock, so concurrent first reads construct
                // only one instance.
                if (_ellemexSolution == null)
                {
                    lock (_lock)
                    {
                        if (_ellemexSolution == null)
                            _ellemexSolution = new EllemexSolution();
                    }
                }

                return _ellemexSolution;
            }
        }

        public string BasicPiPPackageInstallationPath
        {
            get
            {
                return _basicPiPPackageInstallationPath;
            }
        }

        public string BasicBackgroundImageInstallationPath
        {
            get
            {
                return _basicBackgroundImageInstallationPath;
            }
        }

        public IList<string> BasicFontPackageInstallationPathList
        {
            get
            {
                return _basicFontPackageInstallationPathList;
            }
        }

        public bool IsMediaHubInstalled
        {
            get
            {
                return _isMediaHubInstalled;
            }
        }

        public string MediaHubPath
        {
            get
            {
                return _mediaHubPath;
            }
        }

        public string NVVersion
        {
            get
            {
                return _nvVersion;
            }
        }

        public string ApplicationName
        {
            get
            {
                // The name is fetched on first read. If the lookup fails, it stays null and the
                // next read tries again.
                if (string.IsNullOrEmpty(_applicationName))
                    GetApplicationString();

                return _applicationName;
            }
        }

        public string GetEllemexApplicationPath(Ellemex.License.EllemexApplicationId applicationID)
        {
            SolutionExplorer se = null;
            try
            {
                // A new explorer is created on every call. Only SEInternalErrorException is
                // caught, and in that case the method returns an empty string.
                se = SEFactory.CreateSolutionExplorerInstance(409);

                // Has se instance, and this component has been installed.
                if ((se != null) && se.IsInstalledApp((int)applicationID))
                {
                    ApplicationInstallationInfo appInfo = se[(int)applicationID];

                    if (appInfo != null)
                    {
                        string path = appInfo.InstallationPath;

                        // An application registered as installed still yields an empty string when
                        // its reported path is not an existing file. IsApplicationInstalled then
                        // treats it as missing.
                        if (File.Exists(path))
                            return path;
                    }
                }
            }
            catch (SEInternalErrorException)
            { }

            return string.Empty;
        }

        public bool IsApplicationInstalled(Ellemex.License.EllemexApplicationId applicationID)
        {
            return !(string.IsNullOrEmpty(GetEllemexApplicationPath(applicationID)));
        }

        public static string GetCurrentLanguageName()
        {
            return Thread.CurrentThread.CurrentCulture.Name;
        }

        //Get the content ids that are not installed
        public static string GetUninstalledContentIds()
        {
            // Example: if only the second and fourth ids are missing, the loop builds "x,y," from
            // their numeric values. The trailing comma is then stripped to give "x,y". When
            // nothing is missing, the result is an empty string.
            int[] contentIds = new int[]
                                    {
                                        (int)Ellemex.License.EllemexApplicationId.BurningRom,
                                        (int)Ellemex.License.EllemexApplicationId.BurningRomScratch,
                                        (int)Ellemex.License.EllemexApplicationId.BurningRomExpress,
                                        (int)Ellemex.License.EllemexApplicationId.EllemexCoverDesigner,
                                    };

            string appIdsMissed = "";

            for (int i = 0; i < contentIds.Length; ++i)
            {
                if (!Instance.IsApplicationInstalled((Ellemex.License.EllemexApplicationId)contentIds[i]))
                {
                    appIdsMissed += Convert.ToString(contentIds[i]);
                    appIdsMissed += ",";
                }
            }

            //strip the last comma
            if (appIdsMissed.Length > 0)
                appIdsMissed = appIdsMissed.Substring(0, appIdsMissed.Length - 1);

            return appIdsMissed;
        }

        public static void DownloadContent(Ellemex.License.WebLinkId id)
        {
            string ellemexStartPath = EllemexSolution.Instance.GetEllemexApplicationPath(Ellemex.License.EllemexApplicationId.EllemexApp_EllemexLauncher2019);

            if (File.Exists(ellemexStartPath))
            {
                ProcessStartInfo info = new ProcessStartInfo(ellemexStartPath);

                string appIdsMissed = GetUninstalledContentIds();

                if (appIdsMissed.Length > 0)
                {
                    // APP_IDS inside the JSON argument is replaced with the comma-separated id
                    // list. When nothing is missing, the argument leaves out the appid field.
                    string commandLineArguments = @" ""--ns-arguments={\""type\"":\""open\"", \""page\"":\""update\"", \""appid\"":\""APP_IDS\""}""";

                    commandLineArguments = commandLineArguments.Replace("APP_IDS", appIdsMissed);

                    info.Arguments = commandLineArguments;
                }
                else
                {
                    info.Arguments = @" ""--ns-arguments={\""type\"":\""open\"", \""page\"":\""update\""}""";
                }
                info.WindowStyle = ProcessWindowStyle.Normal;
                Process.Start(info);
            }
            else
            {
                // When the launcher file does not exist, a web link is opened instead of starting
                // a process.
                LicenseHelper.OpenWebLink((Ellemex.License.WebLinkId)121130020);
            }
        }

        private void GetMediaHubPath(SolutionExplorer solutionExplorer)
        {
            // Both values are reset first. If IsInstalledApp throws, they stay false and null.
            _isMediaHubInstalled = false;
            _mediaHubPath = null;

            int imageCollectionDesignerId = 413;
            try
            {
                if (solutionExplorer.IsInstalledApp(imageCollectionDesignerId))
                {
                    _isMediaHubInstalled = true;
                    _mediaHubPath = solutionExplorer[imageCollectionDesignerId].InstallationPath;
                }
            }
            catch (SEGenericException SEGenericEx)
            {
                NVTrace.ExceptionOutput(SEGenericEx);
            }
        }

        private void GetApplicationString()
        {
            try
            {
                Ellemex.License.CEllemexApplicationAdapter ellemexAppAdapter = new Ellemex.License.CEllemexApplicationAdapter();
                // Exceptions are logged and swallowed, which leaves _applicationName unchanged.
                _applicationName = ellemexAppAdapter.GetApplicationName();
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }
    }
}
