/*
 * Imports the Windows shell IShellFolder COM interface, which is IUnknown-based and has its
 * well-known IID. It is used to parse names, enumerate children, bind to subobjects, and read
 * attributes and display names through PIDLs. Every method uses PreserveSig, so it returns the raw
 * HRESULT instead of throwing, and callers must check it for failure. Member order follows the COM
 * vtable, so reordering these declarations would call the wrong native slots.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.Picker.DataModel
{
    [ComImport]
    [InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("000214E6-0000-0000-C000-000000000046")]
    internal interface IShellFolder
    {
        /// <summary>
        /// pchEaten receives the number of characters parsed. On input, pdwAttributes selects the
        /// attributes to query, and on return it holds their values.
        /// </summary>
        [PreserveSig]
        int ParseDisplayName(IntPtr hwnd, 
                             IntPtr pbc,
                             [MarshalAs(UnmanagedType.LPWStr)]string pszDisplayName, 
                             ref uint pchEaten, 
                             out IntPtr ppidl, 
                             ref Ellemex.Duplicate.NativeMethods.SFGAO pdwAttributes);
        
        [PreserveSig]
        int EnumObjects(IntPtr hwnd, Ellemex.Duplicate.NativeMethods.SHCONTF grfFlags, out IntPtr enumIDList);
        
        [PreserveSig]
        int BindToObject(IntPtr pidl, IntPtr pbc, ref Guid riid, out IntPtr ppv);
        
        [PreserveSig]
        int BindToStorage(IntPtr pidl, IntPtr pbc, ref Guid riid, out IntPtr ppv);
        
        [PreserveSig]
        int CompareIDs(IntPtr lParam, IntPtr pidl1, IntPtr pidl2);
        
        /// <summary>
        /// Here riid is declared by value and marshalled as a pointer through LPStruct, unlike the
        /// by-ref Guid used in the other methods.
        /// </summary>
        [PreserveSig]
        int CreateViewObject(IntPtr hwndOwner, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IntPtr ppv);
        
        /// <summary>
        /// SizeParamIndex = 0 takes the array length from cidl, so cidl must match apidl.Length.
        /// </summary>
        [PreserveSig]
        int GetAttributesOf(uint cidl, 
                            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)]IntPtr[] apidl, 
                            ref Ellemex.Duplicate.NativeMethods.SFGAO rgfInOut);
        
        [PreserveSig]
        int GetUIObjectOf(IntPtr hwndOwner, 
                          uint cidl,
                          [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)]IntPtr[] apidl, 
                          ref Guid riid, 
                          IntPtr rgfReserved, 
                          out IntPtr ppv);
        
        /// <summary>
        /// lpName is a raw pointer to a STRRET buffer that the caller supplies and must read after
        /// a successful call.
        /// </summary>
        [PreserveSig]
        int GetDisplayNameOf(IntPtr pidl, Ellemex.Duplicate.NativeMethods.SHGNO uFlags, IntPtr lpName);
        
        [PreserveSig]
        int SetNameOf(IntPtr hwnd, 
                      IntPtr pidl,
                      [MarshalAs(UnmanagedType.LPWStr)]string pszName, 
                      Ellemex.Duplicate.NativeMethods.SHGNO uFlags, 
                      out IntPtr ppidlOut);
    }
}
