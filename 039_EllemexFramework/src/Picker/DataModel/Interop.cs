/*
 * Declares managed views of two shell COM interfaces, one for walking item identifier lists and
 * one for a shell folder, so managed code can call them through COM interop.
 */
using System;
using System.Runtime.InteropServices;
using Ellemex.Framework.Picker.Utils;

namespace Ellemex.Framework.Picker.DataModel
{
    /// <summary>
    /// The Guid must equal the COM interface identifier, and the methods must stay in vtable order,
    /// since InterfaceIsIUnknown interop calls them by slot position.
    /// </summary>
    [ComImport, Guid("000214F2-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IEnumIDList
    {
        /// <summary>
        /// PreserveSig makes each method return the raw HRESULT instead of throwing, so callers
        /// must check the returned int. rgelt is a single pointer, which fits fetching one item per
        /// call.
        /// </summary>
        [PreserveSig]
        int Next(int celt, out IntPtr rgelt, out int pceltFetched);

        [PreserveSig]
        int Skip(int celt);

        [PreserveSig]
        int Reset();

        [PreserveSig]
        int Clone(out IEnumIDList ppenum);
    }

    [ComImport, Guid("000214E6-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IShellFolder
    {
        [PreserveSig]
        int ParseDisplayName(IntPtr hwnd, IntPtr pbc, [MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName, ref uint pchEaten, out IntPtr ppidl, ref NativeMethods.SFGAO pdwAttributes);

        [PreserveSig]
        int EnumObjects(IntPtr hwnd, NativeMethods.SHCONTF grfFlags, out IntPtr enumIDList);

        [PreserveSig]
        int BindToObject(IntPtr pidl, IntPtr pbc, ref Guid riid, out IntPtr ppv);

        [PreserveSig]
        int BindToStorage(IntPtr pidl, IntPtr pbc, ref Guid riid, out IntPtr ppv);

        [PreserveSig]
        int CompareIDs(IntPtr lParam, IntPtr pidl1, IntPtr pidl2);

        [PreserveSig]
        int CreateViewObject(IntPtr hwndOwner, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IntPtr ppv);

        [PreserveSig]
        int GetAttributesOf(uint cidl, [MarshalAs(UnmanagedType.LPArray)] IntPtr[] apidl, ref NativeMethods.SFGAO rgfInOut);

        [PreserveSig]
        int GetUIObjectOf(IntPtr hwndOwner, uint cidl, [MarshalAs(UnmanagedType.LPArray)] IntPtr[] apidl, ref Guid riid, IntPtr rgfReserved, out IntPtr ppv);

        /// <summary>
        /// lpName is a raw pointer to memory the caller supplies, which the shell fills with the
        /// name result.
        /// </summary>
        [PreserveSig]
        int GetDisplayNameOf(IntPtr pidl, NativeMethods.SHGNO uFlags, IntPtr lpName);

        [PreserveSig]
        int SetNameOf(IntPtr hwnd, IntPtr pidl, [MarshalAs(UnmanagedType.LPWStr)] string pszName, NativeMethods.SHGNO uFlags, out IntPtr ppidlOut);
    }
}
