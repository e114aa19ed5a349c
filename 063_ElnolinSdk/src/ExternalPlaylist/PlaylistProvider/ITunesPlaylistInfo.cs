using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Elnolin.Sdk.ExternalPlaylist.PlaylistProvider
{
  /// <summary>
  ///   A playlist of the iTunes library XML, read from its plist dict: name, kind flags, smart
  ///   info and the track ids of its "Playlist Items".
  /// </summary>
  public class ITunesPlaylistInfo
  {
    private readonly Dictionary<string, string> values = new Dictionary<string, string>();
    private readonly List<int> tracks = new List<int>();

    /// <summary>
    /// Plist dicts alternate &lt;key&gt; and value elements. The "Playlist Items" array holds one
    /// dict per track with its "Track ID".
    /// </summary>
    public ITunesPlaylistInfo(XContainer fragment)
    {
      if (fragment == null)
        throw new ArgumentNullException("fragment");

      string key = null;
      foreach (var e in fragment.Elements())
      {
        if (key == null)
        {
          key = e.Value;
          continue;
        }

        switch (e.Name.LocalName)
        {
          case "true":
          case "false":
            values[key] = e.Name.LocalName;
            break;

          case "array":
            if (key == "Playlist Items")
            {
              tracks.AddRange(e.Elements("dict").Select(track => new ITunesTrackInfo(track).TrackId).Where(id => id != 0));
            }
            break;

          default:
            values[key] = e.Value;
            break;
        }

        key = null;
      }
    }

    public string Name
    {
      get { return GetString("Name"); }
    }

    public bool Master
    {
      get { return GetFlag("Master"); }
    }

    public bool Music
    {
      get { return GetFlag("Music"); }
    }

    public bool Movies
    {
      get { return GetFlag("Movies"); }
    }

    public bool Folder
    {
      get { return GetFlag("Folder"); }
    }

    /// <summary>
    /// The kind of a playlist that iTunes makes itself (0 for the user's own).
    /// </summary>
    public int DistinguishedKind
    {
      get
      {
        int kind;
        return int.TryParse(GetString("Distinguished Kind"), NumberStyles.Integer, CultureInfo.InvariantCulture, out kind) ? kind : 0;
      }
    }

    /// <summary>
    /// The rules of a smart playlist; empty for a plain one.
    /// </summary>
    public string SmartInfo
    {
      get { return GetString("Smart Info"); }
    }

    public IList<int> Tracks
    {
      get { return tracks; }
    }

    private string GetString(string name)
    {
      string value;
      return values.TryGetValue(name, out value) ? value : string.Empty;
    }

    private bool GetFlag(string name)
    {
      return GetString(name) == "true";
    }
  }
}
