/*
 * Sorts media items into child groups by album under a container group. Named album children are
 * kept in ascending name order inside ProtectedItems, and a single no-album child sits at the end.
 * AddItem, AddItems and RemoveItem find a child by a backward scan that stops at the first smaller
 * name, or by equality. They create or drop children through the factory one level deeper, then
 * pass the same items on to the base class. Each child name is an AlbumArtistGroupName whose
 * artist flags UpdateGroupArtist merges from its items, and the cached unknownGroup must stay in
 * step with ProtectedItems.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;

namespace Elnolin.Sdk.Helper
{
  public class AlbumContainerGroup : NormalGroup
  {
    /// <summary>
    /// Depth of this container; each child is requested from the factory at level + 1.
    /// </summary>
    private readonly int level;
    private readonly ICustomGroupFactory factory;

    /// <summary>
    /// Child holding items with no album; while set it is the last entry of ProtectedItems, and the
    /// add paths read it back as ProtectedItems[ProtectedItemCount - 1].
    /// </summary>
    private CustomGroup unknownGroup;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow",
      MessageId = "level+1", Justification = "the exception should never raised")]
    public AlbumContainerGroup(object name, int level, ICustomGroupFactory factory)
      : base(name, level, factory)
    {
      this.level = level;
      this.factory = factory;
    }

    public override void Reset()
    {
      base.Reset();
      // Cleared after the base reset so the next no-album item creates a fresh group instead of
      // treating whatever is last in ProtectedItems as the unknown group.
      unknownGroup = null;
    }

    public override void AddItem(object newItem)
    {
      AddItem(newItem, null);
    }

    /// <summary>
    /// Adds a batch by first grouping the media items on their album-artist name, so each target
    /// child is found or created once per distinct name rather than once per item. Items that are
    /// not IUIMediaItem are left out of the grouping but still reach base.AddItems.
    /// </summary>
    public override void AddItems(IEnumerable<object> items, IComparer sort)
    {
      if (items == null)
      {
        throw new System.ArgumentNullException("items");
      }

      var groups = items.OfType<IUIMediaItem>().GroupBy(item => new AlbumArtistGroupName(item));
      foreach (var group in groups)
      {
        var hasNewGroup = false;

        CustomGroup targetGroup = null;
        // An empty original album sends the whole run to the single unknown group, which is
        // created on first use and inserted at the end.
        if (string.IsNullOrEmpty(group.Key.OriginalAlbum))
        {
          if (unknownGroup == null)
          {
            unknownGroup = factory.CreateCustomGroup(group.Key, level + 1);
            ProtectedItems.Insert(ProtectedItemCount, unknownGroup);
            ProtectedItemCount = ProtectedItems.Count;
            hasNewGroup = true;
          }

          targetGroup = (CustomGroup)ProtectedItems[ProtectedItemCount - 1];
        }
        else
        {
          // Backward scan for the sorted insert point: itemIndex starts past the last child and
          // skips the unknown group, which is seen first. Each child whose name sorts after the
          // key moves the index down, an equal name is reused, and a smaller name ends the scan.
          // Example: children [A, C, unknown] and key B give 3, then 2 at the unknown group, 1 at
          // C, and a stop at A, so B is inserted at index 1.
          var itemIndex = ProtectedItemCount;
          foreach (CustomGroup existingGroup in ProtectedItems.Reverse())
          {
            if (unknownGroup != null && itemIndex == ProtectedItemCount)
            {
              itemIndex--;
              continue;
            }

            var result = group.Key.CompareTo(existingGroup.Name);
            if (result < 0)
            {
              itemIndex--;
            }
            else if (result == 0)
            {
              targetGroup = (CustomGroup)existingGroup;
              break;
            }
            else
            {
              break;
            }
          }

          if (targetGroup == null)
          {
            targetGroup = factory.CreateCustomGroup(group.Key, level + 1);
            ProtectedItems.Insert(itemIndex, targetGroup);
            ProtectedItemCount = ProtectedItems.Count;
            hasNewGroup = true;
          }
        }

        if (targetGroup != null)
        {
          targetGroup.AddItems(group, sort);
          // An existing child already has a name, so the key's artist data is merged into it; a
          // new child was created from the key and needs no merge.
          if (!hasNewGroup)
          {
            UpdateGroupArtist((AlbumArtistGroupName)targetGroup.Name, group.Key, false);
          }

          // The GroupBy key is taken from the first item of each run, so only the remaining items
          // are merged into the child name.
          foreach (var subItem in group.Skip(1).Select(item => new AlbumArtistGroupName(item)))
          {
            UpdateGroupArtist((AlbumArtistGroupName)targetGroup.Name, subItem, false);
          }
        }
      }

      // The base class receives the whole input only after the children are updated.
      base.AddItems(items, sort);
    }

    /// <summary>
    /// Single-item form of AddItems with the same placement rules. Here the unknown branch is
    /// chosen by an empty Album, and the artist merge happens only when the child already existed.
    /// The cast throws InvalidCastException for items that are not IUIMediaItem.
    /// </summary>
    public override void AddItem(object newItem, IComparer sort)
    {
      var mediaItem = (IUIMediaItem)newItem;
      var newItemGroupName = new AlbumArtistGroupName(mediaItem);
      var hasNewGroup = false;

      CustomGroup groupItem = null;
      if (string.IsNullOrEmpty(mediaItem.Album))
      {
        if (unknownGroup == null)
        {
          unknownGroup = factory.CreateCustomGroup(newItemGroupName, level + 1);
          ProtectedItems.Insert(ProtectedItemCount, unknownGroup);
          ProtectedItemCount = ProtectedItems.Count;
          hasNewGroup = true;
        }

        groupItem = (CustomGroup)ProtectedItems[ProtectedItemCount - 1];
      }
      else
      {
        var itemIndex = ProtectedItemCount;
        foreach (CustomGroup group in ProtectedItems.Reverse())
        {
          if (unknownGroup != null && itemIndex == ProtectedItemCount)
          {
            itemIndex--;
            continue;
          }

          var result = newItemGroupName.CompareTo(group.Name);
          if (result < 0)
          {
            itemIndex--;
          }
          else if (result == 0)
          {
            groupItem = (CustomGroup)group;
            break;
          }
          else
          {
            break;
          }
        }

        if (groupItem == null)
        {
          groupItem = factory.CreateCustomGroup(newItemGroupName, level + 1);
          ProtectedItems.Insert(itemIndex, groupItem);
          ProtectedItemCount = ProtectedItems.Count;
          hasNewGroup = true;
        }
      }

      if (groupItem != null)
      {
        groupItem.AddItem(newItem, sort);
        if (!hasNewGroup)
        {
          UpdateGroupArtist((AlbumArtistGroupName)groupItem.Name, newItemGroupName, false);
        }
      }

      // base.AddItem gets the item without the sort comparer.
      base.AddItem(newItem);
    }

    /// <summary>
    /// Finds the item's child by name equality rather than the sorted scan; if no child matches,
    /// only the base class removal runs.
    /// </summary>
    public override void RemoveItem(object oldItem)
    {
      var mediaItem = (IUIMediaItem)oldItem;

      BaseArtistGroupName groupName = new AlbumArtistGroupName(mediaItem);

      CustomGroup groupItem = null;
      if (string.IsNullOrEmpty(mediaItem.Album))
      {
        groupItem = unknownGroup;
      }
      else
      {
        foreach (CustomGroup group in ProtectedItems.Reverse())
        {
          if (group.Name.Equals(groupName))
          {
            groupItem = (CustomGroup)group;
            break;
          }
        }
      }

      if (groupItem != null)
      {
        groupItem.RemoveItem(oldItem);
        // An emptied child is dropped, and the cached unknown group is cleared with it so later
        // adds recreate it.
        if (groupItem.ItemCount == 0)
        {
          if (groupItem == unknownGroup)
          {
            unknownGroup = null;
          }

          ProtectedItems.Remove(groupItem);
          ProtectedItemCount = ProtectedItems.Count;
        }
        else
        {
          // The remaining items rebuild the artist flags: the first resets the name through
          // UpdateGroupName, and each later one only merges.
          var g = (AlbumArtistGroupName)groupItem.Name;
          var firstRound = true;
          foreach (IUIMediaItem item in groupItem.BottomItems)
          {
            UpdateGroupArtist(g, new AlbumArtistGroupName(item), firstRound);
            firstRound = false;
          }
        }
      }

      base.RemoveItem(oldItem);
    }

    /// <summary>
    /// Offers the items to each child in turn and collects what the base class removes for them.
    /// ProtectedItems is copied with ToList because emptied children are removed inside the loop,
    /// and non-empty children get their artist flags rebuilt as in RemoveItem. Items a child has
    /// taken are not offered to later children, and the loop ends when one child takes every
    /// remaining item.
    /// </summary>
    public override IEnumerable<object> RemoveUpdatedItems(IEnumerable<object> items)
    {
      var result = new List<object>();
      foreach (CustomGroup group in ProtectedItems.ToList())
      {
        var removedItems = group.RemoveUpdatedItems(items);
        if (!removedItems.IsNullOrEmpty())
        {
          if (group.ItemCount == 0)
          {
            if (group == unknownGroup)
            {
              unknownGroup = null;
            }

            ProtectedItems.Remove(group);
            ProtectedItemCount = ProtectedItems.Count;
          }
          else
          {
            var name = (AlbumArtistGroupName)group.Name;
            var firstRound = true;
            foreach (IUIMediaItem mediaItem in group.BottomItems)
            {
              UpdateGroupArtist(name, new AlbumArtistGroupName(mediaItem), firstRound);
              firstRound = false;
            }
          }

          result.AddRange(base.RemoveUpdatedItems(removedItems));
          if (items.Count() == removedItems.Count())
          {
            break;
          }
          else
          {
            items = items.Except(removedItems).ToList();
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Merges one item's artist data into a group name. The first round overwrites the name from
    /// newName; later rounds can only switch flags from true to false. IsUnknownArtist clears once
    /// any item has an album artist or contributed artist. The two IsTheSame flags clear when an
    /// item's artist differs, ignoring case under the current culture. Example: a name for "Abba"
    /// keeps the same-album-artist flag after "ABBA" and loses it after "Queen".
    /// </summary>
    private static void UpdateGroupArtist(AlbumArtistGroupName groupName, AlbumArtistGroupName newName,
      bool isFirstRound)
    {
      if (isFirstRound)
      {
        groupName.UpdateGroupName(newName);
      }
      else
      {
        if (groupName.IsUnknownArtist)
        {
          if (!string.IsNullOrEmpty(newName.AlbumArtist) ||
              !string.IsNullOrEmpty(newName.ContributedArtist))
          {
            groupName.IsUnknownArtist = false;
          }
        }

        if (groupName.IsTheSameAlbumArtist &&
            !string.Equals(groupName.AlbumArtist, newName.AlbumArtist, StringComparison.CurrentCultureIgnoreCase))
        {
          groupName.IsTheSameAlbumArtist = false;
        }

        if (groupName.IsTheSameContributedArtist &&
            !string.Equals(groupName.ContributedArtist, newName.ContributedArtist,
              StringComparison.CurrentCultureIgnoreCase))
        {
          groupName.IsTheSameContributedArtist = false;
        }
      }
    }
  }
}
