/*
 * Gives managed code a view of the Windows UPnP device COM interface, limited to read-only
 * descriptive properties and an icon lookup. Calls go to the native object identified by the Guid.
 * Each getter returns a BSTR that the marshaller turns into a string, and each DispId identifies
 * the member for late-bound calls.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace UPNPLib
{
    /// <summary>
    /// TypeIdentifier makes this declaration type-equivalent to other assemblies' declarations with
    /// the same GUID and name. The GUID, member order and DispIds must match the native interface,
    /// so none of them should be edited or reordered.
    /// </summary>
    [TypeIdentifier("3D44D0D1-98C9-4889-ACD1-F9D674BF2221", "UPNPLib.IUPnPDevice")]
    [Guid("3D44D0D1-98C9-4889-ACD1-F9D674BF2221")]
    [ComImport]
    public interface IUPnPDevice
    {
        [DispId(1610747814)]
        string UniqueDeviceName
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610747814)]
            get;
        }
        [DispId(1610747815)]
        string FriendlyName
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610747815)]
            get;
        }
        [DispId(1610747817)]
        string PresentationURL
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610747817)]
            get;
        }
        [DispId(1610747818)]
        string ManufacturerName
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610747818)]
            get;
        }
        [DispId(1610747820)]
        string ModelName
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610747820)]
            get;
        }
        [DispId(1610747821)]
        string ModelNumber
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610747821)]
            get;
        }
        [DispId(1610747822)]
        string Description
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610747822)]
            get;
        }
        [DispId(1610747824)]
        string UPC
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610747824)]
            get;
        }
        [DispId(1610747825)]
        string SerialNumber
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610747825)]
            get;
        }
        /// <summary>
        /// Passes the wanted encoding format as a BSTR together with width, height and bit depth,
        /// and returns the icon URL as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610747827)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string IconURL([In, MarshalAs(UnmanagedType.BStr)] string bstrEncodingFormat, [In] int lSizeX, [In] int lSizeY, [In] int lBitDepth);
    }
}
