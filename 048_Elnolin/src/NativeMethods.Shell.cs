namespace Elnolin
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The shell's folder picker (Common Item Dialog) that FolderBrowseDialog shows.
    /// </summary>
    internal static partial class NativeMethods
    {
        internal const int NOERROR = 0;

        internal static class Guids
        {
            /// <summary>CLSID of the shell's FileOpenDialog.</summary>
            internal static readonly Guid FileOpenDialog = new Guid("DC1C5A9C-E88A-4DDE-A5A1-60F82A20AEF7");

            /// <summary>IID of IShellItem.</summary>
            internal static readonly Guid ShellItem = new Guid("43826D1E-E718-42EE-BC55-A1E261C37BFE");
        }

        [Flags]
        internal enum FOS : uint
        {
            FOS_PICKFOLDERS = 0x00000020,
            FOS_FORCEFILESYSTEM = 0x00000040,
            FOS_PATHMUSTEXIST = 0x00000800,
        }

        internal enum SIGDN : uint
        {
            FILESYSPATH = 0x80058000,
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
        internal static extern void SHCreateItemFromParsingName([MarshalAs(UnmanagedType.LPWStr)] string path, IntPtr bindContext,
            [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IShellItem shellItem);

        [ComImport, Guid("43826D1E-E718-42EE-BC55-A1E261C37BFE"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IShellItem
        {
            void BindToHandler(IntPtr bindContext, [MarshalAs(UnmanagedType.LPStruct)] Guid handler, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IntPtr result);

            void GetParent(out IShellItem parent);

            void GetDisplayName(SIGDN sigdnName, out IntPtr name);

            void GetAttributes(uint mask, out uint attributes);

            void Compare(IShellItem item, uint hint, out int order);
        }

        /// <summary>
        /// IFileOpenDialog with the methods of IModalWindow and IFileDialog in their vtable order.
        /// </summary>
        [ComImport, Guid("D57C7288-D4AD-4768-BE02-9D969532D960"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IFileOpenDialog
        {
            [PreserveSig]
            int Show(IntPtr owner);

            void SetFileTypes(uint count, IntPtr filterSpecs);

            void SetFileTypeIndex(uint index);

            void GetFileTypeIndex(out uint index);

            void Advise(IntPtr events, out uint cookie);

            void Unadvise(uint cookie);

            void SetOptions(FOS options);

            void GetOptions(out FOS options);

            void SetDefaultFolder(IShellItem folder);

            void SetFolder(IShellItem folder);

            void GetFolder(out IShellItem folder);

            void GetCurrentSelection(out IShellItem item);

            void SetFileName([MarshalAs(UnmanagedType.LPWStr)] string name);

            void GetFileName([MarshalAs(UnmanagedType.LPWStr)] out string name);

            void SetTitle([MarshalAs(UnmanagedType.LPWStr)] string title);

            void SetOkButtonLabel([MarshalAs(UnmanagedType.LPWStr)] string text);

            void SetFileNameLabel([MarshalAs(UnmanagedType.LPWStr)] string label);

            void GetResult(out IShellItem item);

            void AddPlace(IShellItem item, int placement);

            void SetDefaultExtension([MarshalAs(UnmanagedType.LPWStr)] string extension);

            void Close([MarshalAs(UnmanagedType.Error)] int result);

            void SetClientGuid([MarshalAs(UnmanagedType.LPStruct)] Guid guid);

            void ClearClientData();

            void SetFilter(IntPtr filter);

            void GetResults(out IntPtr items);

            void GetSelectedItems(out IntPtr items);
        }
    }
}
