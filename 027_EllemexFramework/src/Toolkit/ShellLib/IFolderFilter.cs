/*
 * COM declaration of the shell folder filter, bound through IUnknown under its fixed IID;
 * PreserveSig makes both methods return raw HRESULTs instead of throwing.
 */
using System.Runtime.InteropServices;

namespace Ellemex.Framework.Toolkit.ShellLib
{
    [ComImport,
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("9CC22886-DC8E-11d2-B1D0-00C04F8EEB3E")]
    internal interface IFolderFilter
    {
        [PreserveSig]
        int ShouldShow([MarshalAs(UnmanagedType.Interface)] object psf, System.IntPtr pidlFolder, System.IntPtr pidlItem );
        [PreserveSig]
        int GetEnumFlags([MarshalAs(UnmanagedType.Interface)] object psf, System.IntPtr pidlFolder, System.IntPtr phwnd, out uint pgrfFlags);
    }
}
