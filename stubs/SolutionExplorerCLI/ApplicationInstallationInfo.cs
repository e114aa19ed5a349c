// Stand-in for SolutionExplorerCLI.ApplicationInstallationInfo: the installation record of one of
// the maker's applications (executable path, version, current language, product generation).
namespace SolutionExplorerCLI
{
    public class ApplicationInstallationInfo
    {
        private readonly string currentLanguage;

        internal ApplicationInstallationInfo(string installationPath, string appVersion, string currentLanguage, int generation)
        {
            InstallationPath = installationPath;
            AppVersion = appVersion;
            this.currentLanguage = currentLanguage;
            Generation = generation;
        }

        /// <summary>Full path of the application's executable.</summary>
        public string InstallationPath { get; }

        public string AppVersion { get; }

        /// <summary>The release year of the installed product (e.g. 2019).</summary>
        public int Generation { get; }

        /// <summary>Culture name of the language the application is set to.</summary>
        public string GetAppCurrentLanguage()
        {
            return currentLanguage;
        }
    }
}
