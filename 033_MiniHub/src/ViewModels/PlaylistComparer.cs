using Ellemex.Framework.MediaLibrary;
using System;
using System.Collections.Generic;

namespace MiniHub.ViewModels
{
  internal class PlaylistComparer : IEqualityComparer<Playlist>
  {
    #region IEqualityComparer<Playlist> Members

    /// <summary>
    /// Equality is by name only, so a reloaded album counts as the same entry.
    /// </summary>
    public bool Equals(Playlist x, Playlist y)
    {
      if (x == null)
      {
        return y == null;
      }

      if (y == null)
      {
        return x == null;
      }

      return x.Name == y.Name;
    }

    public int GetHashCode(Playlist obj)
    {
      if (obj == null)
      {
        throw new ArgumentNullException("obj");
      }

      // A null name hashes to 0, which keeps hashing consistent with Equals treating two null
      // names as equal.
      return obj.Name == null ? 0 : obj.Name.GetHashCode();
    }

    #endregion

    static IEqualityComparer<Playlist> instance = new PlaylistComparer();
    public static IEqualityComparer<Playlist> Instance
    {
      get { return instance; }
    }
  }
}
