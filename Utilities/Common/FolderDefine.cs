using System.IO;

namespace Utilities.Common
{
    /// <summary>
    /// The folders the program works in.
    /// </summary>
    public static class FolderDefine
    {
        /// <summary>The program's own folder for temporary files under the user's temp folder; created when asked for.</summary>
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
