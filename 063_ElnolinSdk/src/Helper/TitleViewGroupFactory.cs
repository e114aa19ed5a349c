/*
 * Chooses group types for the title view by depth: a StubGroup at level 0 and BottomGroups with
 * M165x246 thumbnails at level 1; any other level throws ArgumentOutOfRangeException.
 */
using System;
using Ellemex.Framework.SmmContracts;

namespace Elnolin.Sdk.Helper
{
  public class TitleViewGroupFactory : ICustomGroupFactory
  {
    public CustomGroup CreateCustomGroup(object name, int level)
    {
      if (level == 0)
      {
        return new StubGroup(name, level, this);
      }
      else if (level == 1)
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
