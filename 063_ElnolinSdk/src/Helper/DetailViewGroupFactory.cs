/*
 * Builds the two-level detail view: an AlbumContainerGroup at level 0 whose children, requested at
 * level 1, are BottomGroups with M165x246 thumbnails; other levels throw
 * ArgumentOutOfRangeException.
 */
using System;
using System.Collections;
using Ellemex.Framework.SmmContracts;

namespace Elnolin.Sdk.Helper
{
  public class DetailViewGroupFactory : ICustomGroupFactory
  {
    private readonly IComparer comparer;

    public DetailViewGroupFactory(IComparer comparer)
    {
      this.comparer = comparer;
    }

    public CustomGroup CreateCustomGroup(object name, int level)
    {
      if (level == 0)
      {
        return new AlbumContainerGroup(name, level, this);
      }
      else if (level == 1)
      {
        return new BottomGroup(name, ThumbnailSize.M165x246);
      }
      else
      {
        throw new ArgumentOutOfRangeException("level");
      }
    }
  }
}
