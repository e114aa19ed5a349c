using System;
using System.Collections.Generic;
using WMPLib;

namespace Elnolin.Sdk.ExternalPlaylist.PlaylistProvider
{
  /// <summary>
  ///   A playlist of Windows Media Player: its name, type ("Static", "Auto", ...), item count and
  ///   media items, read from the player's playlist object.
  /// </summary>
  public class WMPPlaylistInfo
  {
    private readonly IWMPPlaylist playlist;

    public WMPPlaylistInfo(IWMPPlaylist playlist)
    {
      if (playlist == null)
        throw new ArgumentNullException("playlist");

      this.playlist = playlist;
      Name = playlist.name;
      PlaylistType = playlist.getItemInfo("PlaylistType") ?? string.Empty;
      Count = playlist.count;
    }

    public string Name { get; private set; }

    public string PlaylistType { get; private set; }

    public int Count { get; private set; }

    /// <summary>
    /// The media items, read from the player one by one.
    /// </summary>
    public IEnumerable<IWMPMedia> Infos
    {
      get
      {
        int count = playlist.count;
        for (int i = 0; i < count; i++)
        {
          yield return playlist.get_Item(i);
        }
      }
    }
  }
}
