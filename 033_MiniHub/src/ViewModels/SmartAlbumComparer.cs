/*
 * Matches smart albums by Name alone: two nulls are equal, and a null against a non-null is not.
 * GetHashCode throws on a null album and hashes the same name, so equal albums share a hash. One
 * shared comparer is exposed through Instance.
 */
using Ellemex.Framework.MediaLibrary;
using System;
using System.Collections.Generic;

namespace MiniHub.ViewModels
{
  internal class SmartAlbumComparer : IEqualityComparer<SmartAlbum>
  {
    #region IEqualityComparer<SmartAlbum> Members

    public bool Equals(SmartAlbum x, SmartAlbum y)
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

    public int GetHashCode(SmartAlbum obj)
    {
      if (obj == null)
      {
        throw new ArgumentNullException("obj");
      }

      return obj.Name == null ? 0 : obj.Name.GetHashCode();
    }

    #endregion

    static IEqualityComparer<SmartAlbum> instance = new SmartAlbumComparer();
    public static IEqualityComparer<SmartAlbum> Instance
    {
      get { return instance; }
    }
  }
}
