/*
 * Holds static folder helpers built on FileFolderHelper and AlphaFS Directory. Only Init and
 * GetCurrentPath are public, and Init does nothing.
 */
using Alphaleonis.Win32.Filesystem;

namespace DeviceManage.Helper
{
    public static class PathManager
    {
        public static void Init()
        {
        }

        private static void createFolder(string folder)
        {
            FileFolderHelper.CreateFolder(folder);
        }

        private static void ReCreateFolder(string folder)
        {
            // Deletes the folder and everything in it, then recreates it empty; any failure in
            // either step is swallowed.
            try
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }

                FileFolderHelper.CreateFolder(folder);
            }
            catch (System.Exception)
            {
            }
        }

        public static string GetCurrentPath()
        {
            return FileFolderHelper.GetParentPath(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
        }
    }
}
