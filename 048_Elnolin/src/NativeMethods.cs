namespace Elnolin
{
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Windows functions the hub calls (partial: each part declares the functions of one job).
    /// </summary>
    internal static partial class NativeMethods
    {
        /// <summary>
        /// Reads a value of an .ini file (kernel32); returns the number of characters copied.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int GetPrivateProfileString(string section, string key, string defaultValue,
            StringBuilder returnedString, int size, string filePath);
    }
}
