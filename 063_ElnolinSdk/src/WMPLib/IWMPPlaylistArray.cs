/*
 * Declares the player's playlist collection for COM interop: count gives the number of playlists,
 * and Item returns one by index as an IWMPPlaylist.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WMPLib
{
    [ComImport]
    [TypeIdentifier]
    [Guid("679409C0-99F7-11D3-9FB7-00105AA620BB")]
    public interface IWMPPlaylistArray
    {
        [DispId(501)]
        int count
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(501)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(502)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IWMPPlaylist Item([In] int lIndex);
    }
}
