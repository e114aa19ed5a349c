using System.Runtime.InteropServices;

namespace Utilities.WindowsAPI
{
    /// <summary>
    /// The kernel32 calls the program makes.
    /// </summary>
    public static class Kernel32API
    {
        /// <summary>The error code the last Windows call of this thread set.</summary>
        public static uint GetLastError()
        {
            return (uint)Marshal.GetLastWin32Error();
        }
    }
}
