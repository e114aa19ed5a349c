/*
 * Lets collections and set operations treat face groups as equal when their group names match,
 * with two nulls equal and a null against a non-null unequal; one shared comparer is exposed
 * through Instance.
 */
using Ellemex.Framework.MediaLibrary;
using System;
using System.Collections.Generic;

namespace MiniHub.ViewModels
{
  // Compares face groups by their group name only.
  internal class FaceGroupComparer : IEqualityComparer<FaceGroup>
  {
    #region IEqualityComparer<FaceGroup> Members

    // Note: No access needed to the handle of the face
    public bool Equals(FaceGroup x, FaceGroup y)
    {
      if (x == null)
      {
        return y == null;
      }

      if (y == null)
      {
        return x == null;
      }
      else
      {
        return x.GroupName == y.GroupName;
      }
    }

    public int GetHashCode(FaceGroup obj)
    {
      if (obj == null)
      {
        throw new ArgumentNullException("obj");
      }

      // Hashes the same name that Equals compares, so equal groups share a hash; a null name gives
      // 0.
      return obj.GroupName == null ? 0 : obj.GroupName.GetHashCode();
    }

    #endregion
    static IEqualityComparer<FaceGroup> instance = new FaceGroupComparer();
    public static IEqualityComparer<FaceGroup> Instance
    {
      get { return instance; }
    }
  }
}
