/*
 * Gives managed code the Windows shlwapi PathCanonicalize function through platform invoke.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Ellemex.Framework.Toolkit.IO
{
    /// <summary>
    /// Path calls of the file helper.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Writes src with its "." and ".." segments resolved into dst, which must have room for
        /// MAX_PATH characters; on false, SetLastError lets Marshal.GetLastWin32Error report why.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PathCanonicalize([Out] StringBuilder dst, string src);
    }
}
