using System.IO;
using System.Linq;

namespace Ellemex.Recode.Utilities
{
    public static class DirectoryInfoExtensions
    {
        /// <summary>
        /// The size in bytes of all files under the folder, its subfolders included.
        /// </summary>
        public static long Size(this DirectoryInfo directory)
        {
            return directory.EnumerateFiles("*", SearchOption.AllDirectories).Sum(file => file.Length);
        }
    }
}
