using System;
using System.IO;

namespace BIUCore
{
    /// <summary>
    /// Helpers of the core about the places jobs work on.
    /// </summary>
    public static class CoreUtility
    {
        /// <summary>Whether the path lies on a removable drive; false for a path without a drive or one that cannot be read.</summary>
        public static bool IsRemovableDevice(string path)
        {
            try
            {
                string root = Path.GetPathRoot(path);
                return !string.IsNullOrEmpty(root) && !root.StartsWith(@"\\", StringComparison.Ordinal) && new DriveInfo(root).DriveType == DriveType.Removable;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
