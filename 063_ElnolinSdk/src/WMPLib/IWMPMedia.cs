using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WMPLib
{
    /// <summary>
    /// Type-equivalent local declaration of the player's COM interface. The GUID must match the
    /// real interface, or casting the COM object fails.
    /// </summary>
    [ComImport]
    [TypeIdentifier]
    [Guid("94D55E95-3FAC-11D3-B155-00C04F79FAA6")]
    public interface IWMPMedia
    {
        /// <summary>
        /// Calls go through dispatch ids, so each DispId must match the player's id for that
        /// member, not the declared order.
        /// </summary>
        [DispId(764)]
        string name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(764)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(764)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(757)]
        double duration
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(757)]
            get;
        }

        [DispId(759)]
        int attributeCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(759)]
            get;
        }

        /// <summary>
        /// Index runs from zero to attributeCount minus one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(760)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string getAttributeName([In] int lIndex);

        /// <summary>
        /// Reads a named attribute of the media item.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(761)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string getItemInfo([In][MarshalAs(UnmanagedType.BStr)] string bstrItemName);
    }
}
