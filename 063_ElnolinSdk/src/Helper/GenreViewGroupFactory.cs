/*
 * Chooses group types for the genre view by depth: GenreContainerGroup at level 0,
 * AlbumContainerGroup at level 1 and BottomGroup at level 2; other levels throw
 * ArgumentOutOfRangeException.
 */
using System;

namespace Elnolin.Sdk.Helper
{
  public class GenreViewGroupFactory : ICustomGroupFactory
  {
    public CustomGroup CreateCustomGroup(object name, int level)
    {
      if (level == 0)
      {
        return new GenreContainerGroup(name, level, this);
      }
      else if (level == 1)
      {
        return new AlbumContainerGroup(name, level, this);
      }
      else if (level == 2)
      {
        return new BottomGroup(name, Ellemex.Framework.SmmContracts.ThumbnailSize.M165x246);
      }
      else
      {
        throw new ArgumentOutOfRangeException("level");
      }
    }
  }
}
