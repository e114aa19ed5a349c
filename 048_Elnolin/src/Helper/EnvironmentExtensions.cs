using System;

namespace Elnolin.Helper
{
    /// <summary>
    /// The paths of the user's special folders.
    /// </summary>
    public static class EnvironmentExtensions
    {
        /// <summary>
        /// The path of the special folder (the .NET special folders carry the same shell numbers).
        /// </summary>
        public static string GetFolderPath(SpecialFolder folder)
        {
            return Environment.GetFolderPath((Environment.SpecialFolder)(int)folder);
        }

        /// <summary>
        /// The user's videos folder.
        /// </summary>
        public static string GetVideoFolderPath()
        {
            return GetFolderPath(SpecialFolder.CSIDL_MYVIDEO);
        }
    }
}
