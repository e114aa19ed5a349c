/*
 * Managed declaration of the shell folder interface, which enumerates, names and inspects items
 * through item ID list pointers (PIDLs); every method keeps PreserveSig, so callers check the
 * returned HRESULT themselves.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.Toolkit.ShellLib
{
    [ComImport,
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("000214E6-0000-0000-C000-000000000046")]
    public interface IShellFolder
    {
        /// <summary>
        /// The PIDL returned in ppidl is allocated by the shell and must be freed by the caller.
        /// </summary>
        [PreserveSig]
        int ParseDisplayName(IntPtr hwnd, IntPtr pbc,
                             [MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName,
                             ref uint pchEaten, out IntPtr ppidl, ref uint pdwAttributes);

        [PreserveSig]
        int EnumObjects(IntPtr hwnd, int grfFlags, out IntPtr ppenumIDList);

        [PreserveSig]
        int BindToObject(IntPtr pidl, IntPtr pbc, ref Guid riid, out IntPtr ppv);

        [PreserveSig]
        int BindToStorage(IntPtr pidl, IntPtr pbc, ref Guid riid, out IntPtr ppv);

        /// <summary>
        /// The ordering sits in the low 16 bits of the returned HRESULT as a signed value:
        /// negative, zero or positive.
        /// </summary>
        [PreserveSig]
        int CompareIDs(int lParam, IntPtr pidl1, IntPtr pidl2);

        [PreserveSig]
        int CreateViewObject(IntPtr hwndOwner, ref Guid riid, out IntPtr ppv);

        /// <summary>
        /// SizeParamIndex 0 ties the array length to cidl; rgfInOut carries the requested attribute
        /// bits in and returns those shared by all the items.
        /// </summary>
        [PreserveSig]
        int GetAttributesOf(uint cidl,
                            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] IntPtr[] apidl,
                            ref uint rgfInOut);

        [PreserveSig]
        int GetUIObjectOf(IntPtr hwndOwner, uint cidl, IntPtr[] apidl,
                          ref Guid riid, ref uint rgfReserved, out IntPtr ppv);

        [PreserveSig]
        int GetDisplayNameOf(IntPtr pidl, uint uFlags, out STRRET pName);

        [PreserveSig]
        int SetNameOf(IntPtr hwnd, IntPtr pidl,
                      [MarshalAs(UnmanagedType.LPWStr)] string pszName,
                      uint uFlags, out IntPtr ppidlOut);
    }
}
