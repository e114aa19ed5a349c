/*
 * Keeps one child group per contributed artist name inside a collection owned by a parent
 * container, plus one group for items with no artist data. Named children are mirrored in
 * otherGroups in ascending name order and occupy groups from startIndex onward, with the unknown
 * group directly after them. Every insert and removal must therefore hit both lists at the same
 * offset. An Artist holding several '/'-separated names is added to or removed from one child per
 * name, so one item can sit in several children; RemoveUpdatedItems counts these hits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;

namespace Elnolin.Sdk.Helper
{
  public class ContributedArtistInternalGroups
  {
    /// <summary>
    /// Named children in ascending name order; their positions match groups shifted by startIndex.
    /// </summary>
    private readonly IList<CustomGroup> otherGroups = new Collection<CustomGroup>();
    private CustomGroup unknownGroup;
    private readonly ICustomGroupFactory factory;
    private readonly int level;
    /// <summary>
    /// Collection shared with the owning container; this class inserts and removes its children
    /// there directly.
    /// </summary>
    private readonly ObservableCollection<object> groups;

    /// <summary>
    /// Number of children held: the named ones plus one if the unknown group exists.
    /// </summary>
    public int GroupsCount
    {
      get
      {
        var result = otherGroups.Count;
        if (unknownGroup != null)
        {
          result++;
        }

        return result;
      }
    }

    public ContributedArtistInternalGroups(ICustomGroupFactory factory, int level, ObservableCollection<object> groups)
    {
      this.factory = factory;
      this.level = level;
      this.groups = groups;
    }

    public void Reset()
    {
      unknownGroup = null;
      otherGroups.Clear();
    }

    public void AddItem(IUIMediaItem mediaItem, int startIndex, IComparer sort)
    {
      if (mediaItem == null)
      {
        throw new ArgumentNullException("mediaItem");
      }

      // An empty Artist gives a single pass with index -1. Otherwise Split yields one pass per
      // name, so "A/B" is added under index 0 and index 1.
      if (string.IsNullOrEmpty(mediaItem.Artist))
      {
        AddOneContributedArtist(mediaItem, startIndex, -1, sort);
      }
      else
      {
        var names = mediaItem.Artist.Split(new[] { '/' });
        for (var i = 0; i < names.Length; i++)
        {
          AddOneContributedArtist(mediaItem, startIndex, i, sort);
        }
      }
    }

    private void AddOneContributedArtist(IUIMediaItem mediaItem, int startIndex, int contributedArtistIndex, IComparer sort)
    {
      var itemGroupName = new ContributedArtistGroupName(mediaItem, contributedArtistIndex);
      // With neither album artist nor contributed artist, the item goes to the single unknown
      // group, inserted after all named children at startIndex + otherGroups.Count.
      if (string.IsNullOrEmpty(itemGroupName.AlbumArtist) && string.IsNullOrEmpty(itemGroupName.ContributedArtist))
      {
        if (unknownGroup == null)
        {
          unknownGroup = factory.CreateCustomGroup(itemGroupName, level);
          var itemIndex = otherGroups.Count;
          groups.Insert(startIndex + itemIndex, unknownGroup);
        }

        unknownGroup.AddItem(mediaItem, sort);
      }
      else
      {
        // Same backward scan as the container groups: start past the last named child, step down
        // for each child whose name sorts after this one, reuse an equal child, and stop at a
        // smaller one.
        var itemIndex = otherGroups.Count;
        foreach (var group in otherGroups.Reverse())
        {
          var result = itemGroupName.CompareTo(group.Name);
          if (result < 0)
          {
            itemIndex--;
          }
          else if (result == 0)
          {
            group.AddItem(mediaItem, sort);
            return;
          }
          else
          {
            break;
          }
        }

        // A new child gets its first item without the sort comparer. It is inserted at the same
        // index in both lists, which pushes the unknown group one place further back.
        var newGroup = factory.CreateCustomGroup(itemGroupName, level);
        newGroup.AddItem(mediaItem);
        otherGroups.Insert(itemIndex, newGroup);
        groups.Insert(startIndex + itemIndex, newGroup);
      }
    }

    public void RemoveItem(IUIMediaItem mediaItem, int startIndex)
    {
      if (mediaItem == null)
      {
        throw new ArgumentNullException("mediaItem");
      }

      // Repeats AddItem's split and indexes so each name is looked up the same way it was added.
      if (string.IsNullOrEmpty(mediaItem.Artist))
      {
        RemoveOneContributedArtist(mediaItem, startIndex, -1);
      }
      else
      {
        var names = mediaItem.Artist.Split(new[] { '/' });
        for (var i = 0; i < names.Length; i++)
        {
          RemoveOneContributedArtist(mediaItem, startIndex, i);
        }
      }
    }

    private void RemoveOneContributedArtist(IUIMediaItem mediaItem, int startIndex, int contributedArtistIndex)
    {
      var itemGroupName = new ContributedArtistGroupName(mediaItem, contributedArtistIndex);
      if (string.IsNullOrEmpty(itemGroupName.AlbumArtist) && string.IsNullOrEmpty(itemGroupName.ContributedArtist))
      {
        if (unknownGroup != null)
        {
          unknownGroup.RemoveItem(mediaItem);
          // The unknown group is removed from groups and forgotten once it has no bottom items
          // left.
          if (unknownGroup.BottomItems.Count == 0)
          {
            groups.Remove(unknownGroup);
            unknownGroup = null;
          }
        }
      }
      else
      {
        // Forward scan: itemIndex counts named children that sort before the name. An equal child
        // loses the item and, if its bottom items run out, is removed from both lists at the same
        // offset. A larger name means no match, and the scan stops.
        int itemIndex = 0;
        foreach (var group in otherGroups)
        {
          var result = itemGroupName.CompareTo(group.Name);
          if (result > 0)
          {
            itemIndex++;
          }
          else if (result == 0)
          {
            group.RemoveItem(mediaItem);
            if (group.BottomItems.Count == 0)
            {
              otherGroups.RemoveAt(itemIndex);
              groups.RemoveAt(startIndex + itemIndex);
            }

            break;
          }
          else
          {
            break;
          }
        }
      }
    }

    /// <summary>
    /// Removes updated items from every child and returns each removed item once. Each item starts
    /// with a count of 2. A removal from the unknown group sets it to 1, records it, and keeps it
    /// from named children. Each named-child removal lowers the count by one, and the item is
    /// recorded when it reaches 1. So an item taken from two artist children goes 2 to 1 (recorded)
    /// to 0, then is no longer offered. ToDictionary throws ArgumentException if the input holds
    /// the same item twice.
    /// </summary>
    public IEnumerable<object> RemoveUpdatedItems(IEnumerable<object> items)
    {
      if (items == null)
      {
        throw new ArgumentNullException("items");
      }

      var groupedItems = items.ToDictionary(item => item, item => 2);
      var result = new List<object>();
      if (unknownGroup != null)
      {
        var removedItems = unknownGroup.RemoveUpdatedItems(items);
        if (!removedItems.IsNullOrEmpty())
        {
          if (unknownGroup.ItemCount == 0)
          {
            groups.Remove(unknownGroup);
            unknownGroup = null;
          }

          foreach (var removedItem in removedItems)
          {
            result.Add(removedItem);
            groupedItems[removedItem] = 1;
          }

          items = groupedItems.Where(item => item.Value == 2).Select(item => item.Key).ToList();
        }
      }

      // Iterates a copy because emptied children are removed from otherGroups inside the loop; the
      // loop ends once no items are left to offer.
      foreach (var group in otherGroups.ToList())
      {
        var removedItems = group.RemoveUpdatedItems(items);
        if (!removedItems.IsNullOrEmpty())
        {
          if (group.ItemCount == 0)
          {
            otherGroups.Remove(group);
            groups.Remove(group);
          }

          foreach (var removedItem in removedItems)
          {
            var rest = groupedItems[removedItem] - 1;
            groupedItems[removedItem] = rest;
            if (rest == 1)
            {
              result.Add(removedItem);
            }
          }

          items = groupedItems.Where(item => item.Value > 0).Select(item => item.Key).ToList();
          if (items.Count() == 0)
          {
            break;
          }
        }
      }

      return result;
    }
  }
}
