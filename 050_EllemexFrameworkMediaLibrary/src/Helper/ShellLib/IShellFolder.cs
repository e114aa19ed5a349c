/*
 * Declares a COM interface for the runtime's interop: the Guid names the interface, and
 * InterfaceIsIUnknown maps the methods onto the table slots that follow QueryInterface, AddRef and
 * Release. Adding, removing or reordering a member therefore shifts every later slot and calls the
 * wrong native method.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.MediaLibrary.Helper.ShellLib
{
    /// <summary>
    /// The Windows shell's folder object (IID_IShellFolder). The methods stand in the order of the
    /// interface's table; only GetDisplayNameOf is called.
    /// </summary>
    [Guid("000214E6-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    internal interface IShellFolder
    {
        /// <summary>
        /// PreserveSig makes each method return the raw HRESULT as Int32 instead of throwing, so
        /// callers must treat negative results as failures themselves.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        Int32 ParseDisplayName(IntPtr hwnd, IntPtr pbc, [MarshalAs(UnmanagedType.LPWStr)] String pszDisplayName, ref UInt32 pchEaten, out IntPtr ppidl, ref UInt32 pdwAttributes);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        Int32 EnumObjects(IntPtr hwnd, UInt32 grfFlags, out IntPtr ppenumIDList);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        Int32 BindToObject(IntPtr pidl, IntPtr pbc, ref Guid riid, out IntPtr ppv);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        Int32 BindToStorage(IntPtr pidl, IntPtr pbc, ref Guid riid, out IntPtr ppv);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        Int32 CompareIDs(IntPtr lParam, IntPtr pidl1, IntPtr pidl2);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        Int32 CreateViewObject(IntPtr hwndOwner, ref Guid riid, out IntPtr ppv);

        /// <summary>
        /// SizeParamIndex tells the marshaller that cidl, the parameter at that index, gives the
        /// number of item ids in apidl.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        Int32 GetAttributesOf(UInt32 cidl, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] IntPtr[] apidl, ref UInt32 rgfInOut);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        Int32 GetUIObjectOf(IntPtr hwndOwner, UInt32 cidl, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] IntPtr[] apidl, ref Guid riid, IntPtr rgfReserved, out IntPtr ppv);

        /// <summary>
        /// The name comes back as a STRRET, which the caller still has to turn into a string.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        Int32 GetDisplayNameOf(IntPtr pidl, UInt32 uFlags, out ShellApi.STRRET pName);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        Int32 SetNameOf(IntPtr hwnd, IntPtr pidl, [MarshalAs(UnmanagedType.LPWStr)] String pszName, UInt32 uFlags, out IntPtr ppidlOut);
    }
}
