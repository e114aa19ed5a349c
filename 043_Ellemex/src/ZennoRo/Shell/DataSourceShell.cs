/*
 * A wrapper over a shell item that exposes its path, parsing name, display name and icon, and
 * lists its children. Each instance owns one IShellItem reference, which Load reads once at
 * construction and Dispose releases. GetSubItems wraps every child in a new instance, which the
 * caller then owns. The COM interfaces and shell32 imports it uses are declared privately below.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Media;

namespace ZennoRo.Shell
{
    /// <summary>
    /// One item of the Windows shell namespace (a folder, drive, library or virtual folder such
    /// as Computer or Network). The parameterless constructor gives the namespace root, the
    /// desktop.
    /// </summary>
    public class DataSourceShell : IDisposable
    {
        private IShellItem _item;

        public DataSourceShell()
        {
            IntPtr pidl;
            // ThrowExceptionForHR turns a failing HRESULT into an exception, so a failed lookup
            // ends construction before any item exists.
            Marshal.ThrowExceptionForHR(SHGetSpecialFolderLocation(IntPtr.Zero, CSIDL_DESKTOP, out pidl));
            try
            {
                Guid iid = typeof(IShellItem).GUID;
                Marshal.ThrowExceptionForHR(SHCreateItemFromIDList(pidl, ref iid, out _item));
            }
            finally
            {
                // The ID list is freed in the finally block, including when creating the item
                // throws.
                Marshal.FreeCoTaskMem(pidl);
            }
            Load();
        }

        private DataSourceShell(IShellItem item)
        {
            // Takes over the child reference handed out by the enumerator; Dispose releases it.
            _item = item;
            Load();
        }

        /// <summary>
        /// The file system path; null for a virtual item.
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// The name that finds the item again from the desktop: the path of a file system item,
        /// "::{GUID}" of a virtual folder.
        /// </summary>
        public string ParsingName { get; private set; }

        public string DisplayName { get; private set; }

        public ImageSource Icon { get; private set; }

        /// <summary>
        /// The items the shell lists in this one.
        /// </summary>
        public List<DataSourceShell> GetSubItems()
        {
            var items = new List<DataSourceShell>();
            // A disposed instance lists nothing.
            if (_item == null)
            {
                return items;
            }
            Guid bhid = BHID_EnumItems;
            Guid iid = typeof(IEnumShellItems).GUID;
            IntPtr ppv;
            Marshal.ThrowExceptionForHR(_item.BindToHandler(IntPtr.Zero, ref bhid, ref iid, out ppv));
            // The runtime wrapper holds its own reference to the enumerator, so the raw pointer
            // from BindToHandler is released at once.
            var enumerator = (IEnumShellItems)Marshal.GetObjectForIUnknown(ppv);
            Marshal.Release(ppv);
            try
            {
                IShellItem child;
                uint fetched;
                // Items are fetched one at a time. Any result other than zero, or a call that
                // fetches nothing, ends the loop.
                while (enumerator.Next(1, out child, out fetched) == 0 && fetched == 1)
                {
                    // Each child holds its own COM reference, so the caller must dispose the
                    // returned items.
                    items.Add(new DataSourceShell(child));
                }
            }
            finally
            {
                Marshal.ReleaseComObject(enumerator);
            }
            return items;
        }

        public void Dispose()
        {
            if (_item != null)
            {
                // Setting the field to null makes a second Dispose do nothing and makes
                // GetSubItems return an empty list.
                Marshal.ReleaseComObject(_item);
                _item = null;
            }
        }

        private void Load()
        {
            // A name the shell cannot give comes back null, so a virtual folder gets a null Path
            // while its ParsingName is still set.
            Path = GetName(SIGDN_FILESYSPATH);
            ParsingName = GetName(SIGDN_DESKTOPABSOLUTEPARSING);
            DisplayName = GetName(SIGDN_NORMALDISPLAY);
            IntPtr pidl;
            // The icon is loaded only when an ID list can be obtained; otherwise Icon stays null.
            if (SHGetIDListFromObject(_item, out pidl) == 0)
            {
                try
                {
                    Icon = CommonProvider.LoadIcon(pidl);
                }
                finally
                {
                    Marshal.FreeCoTaskMem(pidl);
                }
            }
        }

        private string GetName(uint sigdn)
        {
            IntPtr name;
            // A non-zero HRESULT and a null pointer both mean there is no name.
            if (_item.GetDisplayName(sigdn, out name) != 0 || name == IntPtr.Zero)
            {
                return null;
            }
            try
            {
                return Marshal.PtrToStringUni(name);
            }
            finally
            {
                // The shell allocates the string, so it is freed once it has been copied into a
                // managed string.
                Marshal.FreeCoTaskMem(name);
            }
        }

        private const int CSIDL_DESKTOP = 0;
        private const uint SIGDN_NORMALDISPLAY = 0x00000000;
        private const uint SIGDN_DESKTOPABSOLUTEPARSING = 0x80028000;
        private const uint SIGDN_FILESYSPATH = 0x80058000;
        private static readonly Guid BHID_EnumItems = new Guid("94F60519-2850-4924-AA5A-D15E84868039");

        /// <summary>
        /// Members must stay in the COM interface's vtable order, because calls go by slot;
        /// reordering or removing one breaks every call after it. PreserveSig makes each method
        /// return its HRESULT instead of throwing.
        /// </summary>
        [ComImport]
        [Guid("43826D1E-E718-42EE-BC55-A1E261C37BFE")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IShellItem
        {
            [PreserveSig]
            int BindToHandler(IntPtr pbc, [In] ref Guid bhid, [In] ref Guid riid, out IntPtr ppv);

            [PreserveSig]
            int GetParent(out IShellItem ppsi);

            [PreserveSig]
            int GetDisplayName(uint sigdnName, out IntPtr ppszName);

            [PreserveSig]
            int GetAttributes(uint sfgaoMask, out uint psfgaoAttribs);

            [PreserveSig]
            int Compare(IShellItem psi, uint hint, out int piOrder);
        }

        /// <summary>
        /// The same vtable order rule as for IShellItem applies here.
        /// </summary>
        [ComImport]
        [Guid("70629033-E363-4A28-A567-0DB78006E6D7")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IEnumShellItems
        {
            [PreserveSig]
            int Next(uint celt, out IShellItem rgelt, out uint pceltFetched);

            [PreserveSig]
            int Skip(uint celt);

            [PreserveSig]
            int Reset();

            [PreserveSig]
            int Clone(out IEnumShellItems ppenum);
        }

        [DllImport("shell32.dll")]
        private static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner, int nFolder, out IntPtr ppidl);

        [DllImport("shell32.dll")]
        private static extern int SHCreateItemFromIDList(IntPtr pidl, [In] ref Guid riid, out IShellItem ppv);

        [DllImport("shell32.dll")]
        private static extern int SHGetIDListFromObject([MarshalAs(UnmanagedType.Interface)] object punk, out IntPtr ppidl);
    }
}
