using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ZennoRo
{
    /// <summary>
    /// Checks and shell helpers shared by the explorer tree: empty lists, path comparison, file and
    /// folder existence that never throws, and the small shell icon of a path.
    /// </summary>
    public static class CommonProvider
    {
        /// <summary>
        /// True for a null or empty sequence.
        /// </summary>
        public static bool IsNull<T>(IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }

        /// <summary>
        /// True for a sequence that holds at least one item.
        /// </summary>
        public static bool IsNotNull<T>(this IEnumerable<T> items)
        {
            return !IsNull(items);
        }

        public static bool IsNullOrEmpty(string text)
        {
            return string.IsNullOrEmpty(text);
        }

        /// <summary>
        /// Compares two paths without regard to case or a trailing separator.
        /// </summary>
        public static bool IsPathEqual(string path1, string path2)
        {
            if (path1 == null || path2 == null)
            {
                return path1 == path2;
            }
            return string.Equals(path1.TrimEnd('\\', '/'), path2.TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The small shell icon of a file or folder that exists.
        /// </summary>
        public static ImageSource GetIconFromPath(string path)
        {
            return LoadIcon(path, 0, SHGFI_ICON | SHGFI_SMALLICON);
        }

        /// <summary>
        /// The small shell icon for the kind of item the attributes name; the path need not exist.
        /// </summary>
        public static ImageSource LoadFileInfo(string path, FileAttributes attributes)
        {
            return LoadIcon(path, (uint)attributes, SHGFI_ICON | SHGFI_SMALLICON | SHGFI_USEFILEATTRIBUTES);
        }

        internal static ImageSource LoadIcon(IntPtr pidl)
        {
            var info = new SHFILEINFO();
            if (SHGetFileInfo(pidl, 0, ref info, (uint)Marshal.SizeOf(info), SHGFI_ICON | SHGFI_SMALLICON | SHGFI_PIDL) == IntPtr.Zero)
            {
                return null;
            }
            return ToImageSource(info.hIcon);
        }

        private static ImageSource LoadIcon(string path, uint attributes, uint flags)
        {
            try
            {
                var info = new SHFILEINFO();
                if (SHGetFileInfo(path, attributes, ref info, (uint)Marshal.SizeOf(info), flags) == IntPtr.Zero)
                {
                    return null;
                }
                return ToImageSource(info.hIcon);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }

        private static ImageSource ToImageSource(IntPtr icon)
        {
            if (icon == IntPtr.Zero)
            {
                return null;
            }
            try
            {
                var source = Imaging.CreateBitmapSourceFromHIcon(icon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                // Frozen, so icons made on a worker thread can be shown by the tree.
                source.Freeze();
                return source;
            }
            finally
            {
                DestroyIcon(icon);
            }
        }

        /// <summary>
        /// Existence checks that answer false instead of throwing.
        /// </summary>
        public static class Directory
        {
            public static bool Exists(string path)
            {
                try
                {
                    return !string.IsNullOrEmpty(path) && System.IO.Directory.Exists(path);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public static class File
        {
            public static bool Exists(string path)
            {
                try
                {
                    return !string.IsNullOrEmpty(path) && System.IO.File.Exists(path);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_SMALLICON = 0x1;
        private const uint SHGFI_USEFILEATTRIBUTES = 0x10;
        private const uint SHGFI_PIDL = 0x8;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(IntPtr pidl, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);
    }
}
