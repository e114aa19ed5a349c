using System.IO;

namespace Utilities.Common
{
    /// <summary>
    /// The folders the program works in.
    /// </summary>
    public static class FolderDefine
    {
        /// <summary>The program's own folder for temporary files under the user's temp folder; created when asked for.</summary>
        /// <summary>The folder the program's files are installed in.</summary>
        public static string AssemblyDirectory
        {
            get { return Path.GetDirectoryName(typeof(FolderDefine).Assembly.Location); }
        }

        /// <summary>The folder of the program's resources (pages, images) beside its files.</summary>
        public static string ResourceFolder
        {
            get { return Path.Combine(AssemblyDirectory, "Resources"); }
        }

        /// <summary>The folder of the user's data of the program, under the user's application data.</summary>
        public static string UserDataFolder
        {
            get
            {
                string folder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "Ellemex", "BackItUp");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        public static string TempFolder
        {
            get
            {
                string folder = Path.Combine(Path.GetTempPath(), "BackItUp");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }
}
