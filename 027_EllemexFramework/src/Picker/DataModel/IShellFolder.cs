/*
 * COM import of the shell's IShellFolder, used to parse names, enumerate children, bind to
 * sub-objects, and read attributes and display names of items given as PIDLs. Every method keeps
 * PreserveSig, so failures come back as HRESULT ints that callers must test rather than as
 * exceptions.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.Picker.DataModel
{
    [ComImport]
    [Guid("000214E6-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IShellFolder
    {
        /// <summary>
        /// On success ppidl receives a PIDL the caller owns. pdwAttributes goes in as the mask to
        /// query and comes back filled.
        /// </summary>
        [PreserveSig()]
        int ParseDisplayName(IntPtr hwnd, IntPtr pbc,
            [MarshalAs(UnmanagedType.LPWStr)]
												 string pszDisplayName,
            ref uint pchEaten, out IntPtr ppidl, ref NativeMethods.SFGAO pdwAttributes);

        /// <summary>
        /// enumIDList is a raw interface pointer the caller wraps as IEnumIDList; it can be null
        /// even with a success code.
        /// </summary>
        [PreserveSig]
        int EnumObjects(
            IntPtr hwnd,
            NativeMethods.SHCONTF grfFlags,
            out IntPtr enumIDList);

        [PreserveSig]
        int BindToObject(IntPtr pidl,
            IntPtr pbc,
            [In] ref Guid riid,
            out IntPtr ppv);

        [PreserveSig]
        int BindToStorage(
            IntPtr pidl,
            IntPtr pbc,
            [In] ref Guid riid,
            out IntPtr ppv);

        [PreserveSig]
        int CompareIDs(IntPtr lParam, IntPtr pidl1, IntPtr pidl2);

        [PreserveSig]
        int CreateViewObject(IntPtr hwndOwner, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IntPtr ppv);


        /// <summary>
        /// SizeParamIndex ties apidl's length to cidl, so cidl must equal the array length;
        /// rgfInOut goes in as the mask and comes out as the attributes all items share.
        /// </summary>
        [PreserveSig]
        int GetAttributesOf(
            uint cidl,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt,
                SizeParamIndex = 0)]
            IntPtr[] apidl,
            ref NativeMethods.SFGAO rgfInOut);

        [PreserveSig]
        int GetUIObjectOf(
            IntPtr hwndOwner,
            uint cidl,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt,
                SizeParamIndex = 0)]
            IntPtr[] apidl,
            [In] ref Guid riid,
            IntPtr rgfReserved,
            out IntPtr ppv);

        /// <summary>
        /// lpName points to a caller-allocated STRRET that receives the name.
        /// </summary>
        [PreserveSig]
        int GetDisplayNameOf(IntPtr pidl,
            NativeMethods.SHGNO uFlags,
            IntPtr lpName);

        [PreserveSig]
        int SetNameOf(
                IntPtr hwnd,
                IntPtr pidl,
                [MarshalAs(UnmanagedType.LPWStr)]
                string pszName,
                NativeMethods.SHGNO uFlags,
                out IntPtr ppidlOut);
    }
}
