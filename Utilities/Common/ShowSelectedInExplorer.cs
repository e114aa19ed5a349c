using System.Diagnostics;

namespace Utilities.Common
{
    /// <summary>
    /// Opens Windows Explorer with a file or folder selected.
    /// </summary>
    public static class ShowSelectedInExplorer
    {
        public static void FileOrFolder(string path)
        {
            Process.Start("explorer.exe", "/select,\"" + path + "\"");
        }
    }
}
