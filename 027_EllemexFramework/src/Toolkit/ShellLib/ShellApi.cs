/*
 * Declares the shell calls used to reach the desktop folder, resolve special folder locations,
 * bind to an item's parent, turn STRRET names into strings, and wrap identifier lists as shell
 * items. Every IShellItem member keeps PreserveSig, so each one returns its HRESULT and callers
 * must compare it with S_OK or S_FALSE themselves.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.Toolkit.ShellLib
{
    /// <summary>
    /// Shell API calls, constants and the shell item interface used by the shell helpers.
    /// </summary>
    public static class ShellApi
    {
        public const int S_OK = 0;
        public const int S_FALSE = 1;

        public const uint SHGDN_FORPARSING = 0x8000;

        public const uint SHCONTF_FOLDERS = 0x0020;
        public const uint SHCONTF_NONFOLDERS = 0x0040;

        /// <summary>
        /// These values choose the name form. DESKTOPABSOLUTEPARSING and FILESYSPATH give parse
        /// names, and FILESYSPATH fails for items outside the file system.
        /// </summary>
        public enum SIGDN : uint
        {
            SIGDN_NORMALDISPLAY = 0x00000000,
            SIGDN_PARENTRELATIVEPARSING = 0x80018001,
            SIGDN_DESKTOPABSOLUTEPARSING = 0x80028000,
            SIGDN_FILESYSPATH = 0x80058000
        }

        /// <summary>
        /// Members stay in the shell's vtable order.
        /// </summary>
        [ComImport]
        [Guid("43826D1E-E718-42EE-BC55-A1E261C37BFE")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IShellItem
        {
            [PreserveSig]
            int BindToHandler(IntPtr pbc, [In] ref Guid bhid, [In] ref Guid riid, out IntPtr ppv);

            [PreserveSig]
            int GetParent(out IShellItem ppsi);

            /// <summary>
            /// On success, ppszName points to a COM-allocated string. The caller reads it with
            /// Marshal.PtrToStringUni and frees it with Marshal.FreeCoTaskMem.
            /// </summary>
            [PreserveSig]
            int GetDisplayName(SIGDN sigdnName, out IntPtr ppszName);

            [PreserveSig]
            int GetAttributes(uint sfgaoMask, out uint psfgaoAttribs);

            [PreserveSig]
            int Compare(IShellItem psi, uint hint, out int piOrder);
        }

        [DllImport("shell32.dll")]
        public static extern int SHGetMalloc(out IntPtr hObject);

        [DllImport("shell32.dll")]
        public static extern int SHGetDesktopFolder(out IntPtr ppshf);

        [DllImport("shell32.dll")]
        public static extern int SHGetFolderLocation(IntPtr hwndOwner, int nFolder, IntPtr hToken, uint dwReserved, out IntPtr ppidl);

        /// <summary>
        /// ppidlLast receives a pointer into pidl itself, so it must not be freed and is valid only
        /// as long as pidl is.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern int SHBindToParent(IntPtr pidl, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IntPtr ppv, ref IntPtr ppidlLast);

        [DllImport("shlwapi.dll")]
        public static extern int StrRetToBSTR(ref STRRET pstr, IntPtr pidl, [MarshalAs(UnmanagedType.BStr)] out string pbstr);

        [DllImport("shell32.dll")]
        public static extern int SHCreateShellItem(IntPtr pidlParent, [MarshalAs(UnmanagedType.Interface)] object psfParent, IntPtr pidl, out IShellItem ppsi);
    }
}
