using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.InteropServices;

namespace MiniHub
{
    /// <summary>
    /// The Windows calls of the browser: finding and activating a running copy, and the shell's
    /// "Shell IDList Array" drag format.
    /// </summary>
    internal static class NativeMethods
    {
        public const uint WM_SYSCOMMAND = 0x0112;
        public const int SW_SHOWNORMAL = 1;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr ILCreateFromPath(string pszPath);

        [DllImport("shell32.dll")]
        private static extern uint ILGetSize(IntPtr pidl);

        [DllImport("shell32.dll")]
        private static extern void ILFree(IntPtr pidl);

        /// <summary>
        /// The files as a CIDA block ("Shell IDList Array"): the count, the offsets, the desktop
        /// as parent (an empty item list) and one absolute item list per file. Files the shell
        /// can't resolve are left out.
        /// </summary>
        public static MemoryStream CreateShellIDList(StringCollection filenames)
        {
            var pidls = new List<byte[]>();
            foreach (var filename in filenames)
            {
                var pidl = ILCreateFromPath(filename);
                if (pidl == IntPtr.Zero)
                {
                    continue;
                }

                try
                {
                    var bytes = new byte[ILGetSize(pidl)];
                    Marshal.Copy(pidl, bytes, 0, bytes.Length);
                    pidls.Add(bytes);
                }
                finally
                {
                    ILFree(pidl);
                }
            }

            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            var emptyParent = new byte[2];
            var offset = (uint)(4 * (pidls.Count + 2));
            writer.Write((uint)pidls.Count);
            writer.Write(offset);
            offset += (uint)emptyParent.Length;
            foreach (var pidl in pidls)
            {
                writer.Write(offset);
                offset += (uint)pidl.Length;
            }

            writer.Write(emptyParent);
            foreach (var pidl in pidls)
            {
                writer.Write(pidl);
            }

            writer.Flush();
            stream.Position = 0;
            return stream;
        }
    }
}
