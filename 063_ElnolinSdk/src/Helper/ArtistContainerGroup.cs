/*
 * Builds the top level of the artist view. Every add and remove first goes through a
 * ContributedArtistInternalGroups helper, then reaches the base class. The helper keeps one child
 * per artist name directly in ProtectedItems, starting at index 0. It is created with level + 1,
 * so its children come from the factory one level down. Reset clears both the base state and the
 * helper's own record of those children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;

namespace Elnolin.Sdk.Helper
{
  public class ArtistContainerGroup : NormalGroup
  {
    /// <summary>
    /// Shares ProtectedItems with this container, so the helper's inserts and removals are what the
    /// container shows as children.
    /// </summary>
    private readonly ContributedArtistInternalGroups internalGroups;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow",
      MessageId = "level+1")]
    public ArtistContainerGroup(object name, int level, ICustomGroupFactory factory)
      : base(name, level, factory)
    {
      internalGroups = new ContributedArtistInternalGroups(factory, level + 1, ProtectedItems);
    }

    public override void Reset()
    {
      base.Reset();
      internalGroups.Reset();
    }

    public override void AddItem(object newItem)
    {
      AddItem(newItem, null);
    }

    public override void AddItem(object newItem, IComparer sort)
    {
      internalGroups.AddItem((IUIMediaItem)newItem, 0, sort);
      base.AddItem(newItem);
    }

    public override void AddItems(IEnumerable<object> items, IComparer sort)
    {
      if (items == null)
      {
        throw new System.ArgumentNullException("items");
      }

      // Items are added one at a time because each may belong to several artist children.
      foreach (var item in items)
      {
        AddItem(item, sort);
      }
    }

    public override void RemoveItem(object oldItem)
    {
      internalGroups.RemoveItem((IUIMediaItem)oldItem, 0);
      base.RemoveItem(oldItem);
    }

    public override IEnumerable<object> RemoveUpdatedItems(IEnumerable<object> items)
    {
      var result = internalGroups.RemoveUpdatedItems(items);
      // The base class sees only items the helper actually removed; when none were removed, an
      // empty list is returned without calling it.
      if (result.IsNullOrEmpty())
      {
        return new List<object>();
      }

      return base.RemoveUpdatedItems(result);
    }
  }
}
