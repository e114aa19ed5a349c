/*
 * Declares P/Invoke signatures for three Windows functions. The first keeps the system or display
 * awake, the second shortens a path to fit a character count, and the third opens a file as a COM
 * IStream.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace Ellemex.Recode
{
    /// <summary>
    /// The Windows API calls of the program.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// The flags combine with bitwise OR. Passing EXEC_CONTINUOUS together with the others
        /// keeps the request in force until the next call changes it.
        /// </summary>
        [Flags]
        public enum EXECUTION_STATE : uint
        {
            EXEC_SYSTEM = 0x00000001,
            EXEC_DISPLAY = 0x00000002,
            EXEC_CONTINUOUS = 0x80000000
        }

        [DllImport("kernel32.dll")]
        public static extern EXECUTION_STATE SetThreadExecutionState(EXECUTION_STATE esFlags);

        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PathCompactPathEx(StringBuilder pszOut, string pszSrc, int cchMax, int dwFlags);

        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int SHCreateStreamOnFile(string pszFile, uint grfMode, ref IStream ppstm);
    }
}
