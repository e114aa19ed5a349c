using System;
using System.Runtime.InteropServices;

namespace Utilities.WindowsAPI
{
    /// <summary>
    /// The Windows shell calls (shell32.dll).
    /// </summary>
    public static class ShellAPI
    {
        public enum ShowCommands
        {
            NORMAL = 1,
            SW_NORMAL = NORMAL,
            SW_SHOWNORMAL = NORMAL
        }

        /// <summary>The file operations of SHFileOperation.</summary>
        public enum FO_Func : uint
        {
            FO_MOVE = 1,
            FO_COPY = 2,
            FO_DELETE = 3,
            FO_RENAME = 4
        }

        /// <summary>A file operation for SHFileOperation; pFrom and pTo are lists ending in two nulls.</summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHFILEOPSTRUCT
        {
            public IntPtr hwnd;
            public FO_Func wFunc;
            public string pFrom;
            public string pTo;
            public ushort fFlags;
            public bool fAnyOperationsAborted;
            public IntPtr hNameMappings;
            public string lpszProgressTitle;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, EntryPoint = "SHFileOperationW", SetLastError = true)]
        private static extern int SHFileOperation(ref SHFILEOPSTRUCT lpFileOp);

        /// <summary>Runs the file operation; true when it succeeded.</summary>
        public static bool SHFileOperation(SHFILEOPSTRUCT fileOp)
        {
            return SHFileOperation(ref fileOp) == 0;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);
    }
}
