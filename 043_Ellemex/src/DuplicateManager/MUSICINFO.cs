/*
 * Holds music metadata in a fixed sequential Unicode layout for exchange with native code. Six
 * 32-bit numbers come first, then strings stored inline as fixed-size character arrays, so the
 * struct has a constant size.
 */
using System.Runtime.InteropServices;

namespace Ellemex.DuplicateManager
{
  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
  public struct MUSICINFO
  {
    /// <summary>
    /// Marshalled as an unsigned 32-bit value, although the field is declared as int.
    /// </summary>
    [MarshalAs(UnmanagedType.U4)]
    public int Year;
    [MarshalAs(UnmanagedType.U4)]
    public int Track;
    [MarshalAs(UnmanagedType.U4)]
    public int Duration;
    [MarshalAs(UnmanagedType.U4)]
    public int Bitrate;
    [MarshalAs(UnmanagedType.U4)]
    public int SampleRate;
    [MarshalAs(UnmanagedType.U4)]
    public int Channel;
    /// <summary>
    /// ByValTStr embeds 260 wide characters in the struct. Longer strings are cut short so that the
    /// last slot holds the terminator.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
    public string Title;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
    public string AlbumArtist;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
    public string ContributingArtist;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
    public string Album;
    /// <summary>
    /// Comment gets 1024 characters, the only field larger than 260.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
    public string Comment;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
    public string Genre;
  }
}
