/*
 * Collects the shell32, shlwapi, comctl32, user32 and mpr entry points, flags and structures used
 * to walk shell folders, read item names, paths and icons, and map drives to network shares.
 * Folder locations come back as identifier lists the caller owns and frees with the COM task
 * allocator, as ItemIdentifierCollection.Free does. Return codes are compared against S_OK, and
 * string outputs go into StringBuilders sized by the caller. Struct layouts and enum values must
 * match the native definitions exactly, because the marshaller copies them field by field.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Ellemex.Framework.Picker.DataModel
{
    /// <summary>
    /// Shell, image list and network calls of the folder pickers.
    /// </summary>
    internal static class NativeMethods
    {
        public const int S_OK = 0;
        public const int MAX_PATH = 260;

        /// <summary>
        /// Interface id passed to calls that hand back a folder object of this interface.
        /// </summary>
        public static Guid IID_IShellFolder = new Guid("000214E6-0000-0000-C000-000000000046");

        public enum CSIDL
        {
            DESKTOP = 0x0000,
            PERSONAL = 0x0005,
            FAVORITES = 0x0006,
            MYMUSIC = 0x000d,
            MYVIDEO = 0x000e,
            DRIVES = 0x0011,
            NETWORK = 0x0012,
            NETHOOD = 0x0013,
            APPDATA = 0x001a,
            COOKIES = 0x0021,
            MYPICTURES = 0x0027,
            ADMINTOOLS = 0x0030
        }

        /// <summary>
        /// Attribute bits: combine them with | to ask for several at once, and test each one with
        /// &amp;.
        /// </summary>
        [Flags]
        public enum SFGAO : uint
        {
            CANMONIKER = 0x00400000,
            FILESYSANCESTOR = 0x10000000,
            FOLDER = 0x20000000,
            FILESYSTEM = 0x40000000
        }

        /// <summary>
        /// Combine FOLDERS and NONFOLDERS to enumerate both kinds; INCLUDEHIDDEN adds hidden items.
        /// </summary>
        [Flags]
        public enum SHCONTF
        {
            FOLDERS = 0x0020,
            NONFOLDERS = 0x0040,
            INCLUDEHIDDEN = 0x0080
        }

        /// <summary>
        /// FORPARSING asks for a parse name, such as a file system path, instead of the display
        /// name; INFOLDER makes the name relative to the parent folder.
        /// </summary>
        [Flags]
        public enum SHGNO
        {
            NORMAL = 0x0000,
            INFOLDER = 0x0001,
            FORPARSING = 0x8000
        }

        [Flags]
        public enum SHGFI : uint
        {
            /// <summary>
            /// This value is zero, so a large icon is what you get whenever SMALLICON is not set.
            /// </summary>
            LARGEICON = 0x000000000,
            SMALLICON = 0x000000001,
            OPENICON = 0x000000002,
            PIDL = 0x000000008,
            /// <summary>
            /// With USEFILEATTRIBUTES, the path overload judges the path by the attribute passed
            /// (e.g. FILE_ATTRIBUTE.NORMAL) without touching the file.
            /// </summary>
            USEFILEATTRIBUTES = 0x000000010,
            DISPLAYNAME = 0x000000200,
            /// <summary>
            /// With SYSICONINDEX, the call returns the system image list handle and fills iIcon
            /// with the index, which ImageList_GetIcon can turn into an icon.
            /// </summary>
            SYSICONINDEX = 0x000004000
        }

        [Flags]
        public enum FILE_ATTRIBUTE : uint
        {
            NORMAL = 0x00000080
        }

        [Flags]
        public enum ILD : uint
        {
            NORMAL = 0x00000000
        }

        /// <summary>
        /// The strings are fixed-size and stored inline: szDisplayName holds MAX_PATH characters
        /// and szTypeName holds 80.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        /// <summary>
        /// uType tells which of the overlapping members at offset 4 is valid. StrRetToBuf reads it
        /// and frees any OLE string it holds.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 264)]
        public struct STRRET
        {
            [FieldOffset(0)]
            public uint uType;
            [FieldOffset(4)]
            public IntPtr pOleStr;
            [FieldOffset(4)]
            public uint uOffset;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct _WIN32_FIND_DATAW
        {
            public uint dwFileAttributes;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftCreationTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastAccessTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastWriteTime;
            public uint nFileSizeHigh;
            public uint nFileSizeLow;
            public uint dwReserved0;
            public uint dwReserved1;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string cFileName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
            public string cAlternateFileName;
        }

        [DllImport("shell32.dll")]
        public static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner, CSIDL nFolder, out IntPtr ppidl);

        [DllImport("shell32.dll")]
        public static extern int SHGetDesktopFolder(out IntPtr ppshf);

        /// <summary>
        /// pszPath needs room for MAX_PATH characters; false means the list is not a file system
        /// path.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SHGetPathFromIDList(IntPtr pidl, StringBuilder pszPath);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SHGetFileInfo(IntPtr pidl, FILE_ATTRIBUTE dwFileAttributes, ref SHFILEINFO psfi, int cbFileInfo, SHGFI uFlags);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SHGetFileInfo(string pszPath, FILE_ATTRIBUTE dwFileAttributes, ref SHFILEINFO psfi, int cbFileInfo, SHGFI uFlags);

        /// <summary>
        /// Takes the STRRET by pointer. pidl is needed when uType says the name is an offset into
        /// that item.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrRetToBuf(IntPtr pstr, IntPtr pidl, StringBuilder pszBuf, int cchBuf);

        /// <summary>
        /// The returned icon is a new handle that the caller must release with DestroyIcon.
        /// </summary>
        [DllImport("comctl32.dll")]
        public static extern IntPtr ImageList_GetIcon(IntPtr himl, int i, ILD flags);

        [DllImport("comctl32.dll")]
        public static extern int ImageList_GetImageCount(IntPtr himl);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// length is in characters. It passes the buffer size in, and when the buffer is too small
        /// it comes back with the size needed.
        /// </summary>
        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        public static extern int WNetGetConnection(string localName, StringBuilder remoteName, ref int length);
    }
}
