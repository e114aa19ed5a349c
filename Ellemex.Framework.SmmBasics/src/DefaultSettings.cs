using System;
using System.IO;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Where the media library keeps its data: per user under the local application data folder,
    /// shared by all users under the common application data folder. An application may add a
    /// folder of its own below the per-user folder.
    /// </summary>
    public static class DefaultSettings
    {
        private const string CompanyFolder = "Ellemex";
        private static string appFolderBaseName;

        public static string BaseDirectoryForAppData
        {
            get
            {
                var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CompanyFolder);
                var baseName = appFolderBaseName;
                return string.IsNullOrEmpty(baseName) ? folder : Path.Combine(folder, baseName);
            }
        }

        public static string BaseDirectoryForSharedData
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CompanyFolder); }
        }

        public static void SetAppFolderBaseName(string baseName)
        {
            appFolderBaseName = baseName;
        }

        public static void ClearAppFolderBaseName()
        {
            appFolderBaseName = null;
        }
    }
}
