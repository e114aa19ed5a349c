using System;
using System.Diagnostics;
using System.IO;
using Ellemex.DuplicateManager;

namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// Shows a file or folder in Windows Explorer: a file selected in its folder, a folder opened.
    /// </summary>
    public static class OpenFolderInExplorerHelper
    {
        public static void OpenFolderInExplorer(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            try
            {
                if (File.Exists(path))
                {
                    Process.Start("explorer.exe", "/select,\"" + path + "\"");
                }
                else if (Directory.Exists(path))
                {
                    Process.Start("explorer.exe", "\"" + path + "\"");
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }
    }
}
