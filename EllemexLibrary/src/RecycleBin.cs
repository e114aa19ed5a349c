using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Interop;

namespace Ellemex.Library
{
    /// <summary>
    /// Deletes files through the Windows shell: into the recycle bin, or for good. The shell shows
    /// its progress over the owner window; the caller has already asked the user.
    /// <see cref="IsRecycling"/> is true while a deletion runs.
    /// </summary>
    public static class RecycleBin
    {
        private const uint FO_DELETE = 0x0003;
        private const ushort FOF_NOCONFIRMATION = 0x0010;
        private const ushort FOF_ALLOWUNDO = 0x0040;
        private const ushort FOF_NOERRORUI = 0x0400;

        private static int running;

        public static bool IsRecycling
        {
            get { return running > 0; }
        }

        /// <summary>
        /// Deletes the files, into the recycle bin when toRecycle is set. True when the shell
        /// deleted them and the user did not cancel.
        /// </summary>
        public static bool Recycle(IEnumerable<string> files, Window owner, bool toRecycle)
        {
            if (files == null)
            {
                throw new ArgumentNullException("files");
            }
            var paths = files.Where(path => !string.IsNullOrEmpty(path)).ToList();
            if (paths.Count == 0)
            {
                return false;
            }

            var operation = new SHFILEOPSTRUCT
            {
                hwnd = owner == null ? IntPtr.Zero : new WindowInteropHelper(owner).Handle,
                wFunc = FO_DELETE,
                // The shell takes a list of paths, each ended by a null character, the list by a second one.
                pFrom = string.Join("\0", paths) + "\0\0",
                fFlags = (ushort)(FOF_NOCONFIRMATION | FOF_NOERRORUI | (toRecycle ? FOF_ALLOWUNDO : 0)),
            };

            Interlocked.Increment(ref running);
            try
            {
                int result = SHFileOperation(ref operation);
                return result == 0 && !operation.fAnyOperationsAborted;
            }
            finally
            {
                Interlocked.Decrement(ref running);
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEOPSTRUCT
        {
            public IntPtr hwnd;
            public uint wFunc;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pFrom;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pTo;
            public ushort fFlags;
            [MarshalAs(UnmanagedType.Bool)]
            public bool fAnyOperationsAborted;
            public IntPtr hNameMappings;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpszProgressTitle;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern int SHFileOperation(ref SHFILEOPSTRUCT lpFileOp);
    }
}
