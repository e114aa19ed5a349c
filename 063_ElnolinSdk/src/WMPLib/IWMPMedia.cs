/*
 * Declares a player media item for COM interop, embedded by type identity with the Guid, so calls
 * reach the player's object through its vtable. Only name, duration and the attribute lookups are
 * declared; gap methods hold the slots between them.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WMPLib
{
    [ComImport]
    [TypeIdentifier]
    [Guid("94D55E95-3FAC-11D3-B155-00C04F79FAA6")]
    public interface IWMPMedia
    {
        /// <summary>
        /// Reserves two vtable slots before name; dropping it would shift every later call onto the
        /// wrong slot.
        /// </summary>
        void _VtblGap1_2();

        /// <summary>
        /// Calls go through the vtable, so members and gap slots must follow the player's declared
        /// order, and each DispId must match the player's id for that member.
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

        /// <summary>
        /// Reserves five slots between name's setter and duration.
        /// </summary>
        void _VtblGap2_5();

        [DispId(757)]
        double duration
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(757)]
            get;
        }

        void _VtblGap3_1();

        [DispId(759)]
        int attributeCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(759)]
            get;
        }

        /// <summary>
        /// Together with attributeCount, lets a caller walk attribute names by index; a name found
        /// this way can then be passed to getItemInfo.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(760)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string getAttributeName([In] int lIndex);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(761)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string getItemInfo([In][MarshalAs(UnmanagedType.BStr)] string bstrItemName);
    }
}
