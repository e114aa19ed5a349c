/*
 * Declares a player playlist for COM interop: count and get_Item reach its media items, while
 * attributeCount, the attributeName indexer and getItemInfo read its attributes. With no gap
 * methods, the declared order itself is the vtable order, independent of the DispId numbers.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WMPLib
{
    [ComImport]
    [TypeIdentifier]
    [Guid("D5F0F4F1-130C-11D3-B14E-00C04F79FAA6")]
    public interface IWMPPlaylist
    {
        [DispId(201)]
        int count
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(201)]
            get;
        }

        [DispId(202)]
        string name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(202)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(202)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(210)]
        int attributeCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(210)]
            get;
        }

        /// <summary>
        /// Without IndexerName the indexer's getter would be named get_Item and clash with the
        /// get_Item method below.
        /// </summary>
        [IndexerName("attributeName")]
        [DispId(211)]
        string this[[In] int lIndex]
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(211)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// SpecialName marks this as an accessor-named method that returns each media item as an
        /// IWMPMedia interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(212)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IWMPMedia get_Item(int lIndex);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(203)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string getItemInfo([In][MarshalAs(UnmanagedType.BStr)] string bstrName);
    }
}
