/*
 * Groups media items by genre under a container. Named genre children are kept in ascending
 * case-insensitive order in ProtectedItems, with a single unknown-genre child at the end. AddItem
 * places each item with a backward scan, and AddItems repeats it per item. RemoveItem finds the
 * child with a forward scan and drops it when empty, and RemoveUpdatedItems offers items to each
 * child in turn. The cached unknownGenre is cleared wherever that child is removed and on Reset.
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
  public class GenreContainerGroup : NormalGroup
  {
    /// <summary>
    /// Display name for the child that takes items with no genre.
    /// </summary>
    private static readonly string UnknownGenre = Elnolin.Sdk.Resources.Strings.IDS_UNKNOWN_GENRE;
    private CustomGroup unknownGenre;

    public GenreContainerGroup(object name, int level, ICustomGroupFactory factory)
      : base(name, level, factory)
    {
    }

    public override void Reset()
    {
      base.Reset();
      unknownGenre = null;
    }

    /// <summary>
    /// Casts to IUIMediaItem, so other items throw InvalidCastException. The unknown child is
    /// appended, and in the scan it always compares as -1, so new genres are inserted in front of
    /// it.
    /// </summary>
    public override void AddItem(object newItem, IComparer sort)
    {
      var mediaItem = (IUIMediaItem)newItem;
      if (string.IsNullOrEmpty(mediaItem.Genre))
      {
        if (unknownGenre == null)
        {
          unknownGenre = CreateSubgroup(UnknownGenre);
          ProtectedItems.Add(unknownGenre);
          ProtectedItemCount = ProtectedItems.Count;
        }

        unknownGenre.AddItem(newItem, sort);
      }
      else
      {
        // Example: children [Jazz, Rock, unknown] and genre "Pop": the index starts at 3, drops to
        // 2 at the unknown child and to 1 at Rock, then Jazz stops the scan, so Pop is inserted at
        // index 1.
        var itemIndex = ProtectedItems.Count;
        foreach (CustomGroup group in ProtectedItems.Reverse())
        {
          var result = 0;
          if (unknownGenre == group)
          {
            result = -1;
          }
          else
          {
            // Named children are created from the genre string, so their names cast to string.
            result = string.Compare(mediaItem.Genre, (string)group.Name,
              StringComparison.CurrentCultureIgnoreCase);
          }

          if (result < 0)
          {
            itemIndex--;
          }
          else if (result == 0)
          {
            // On an existing child the base add runs here and returns, so each path calls
            // base.AddItem once.
            group.AddItem(newItem, sort);
            base.AddItem(newItem);
            return;
          }
          else
          {
            break;
          }
        }

        // A new child receives its first item without the sort comparer.
        var newGroup = CreateSubgroup(mediaItem.Genre);
        newGroup.AddItem(newItem);
        ProtectedItems.Insert(itemIndex, newGroup);
        ProtectedItemCount = ProtectedItems.Count;
      }

      base.AddItem(newItem);
    }

    public override void AddItem(object newItem)
    {
      AddItem(newItem, null);
    }

    public override void AddItems(IEnumerable<object> items, IComparer sort)
    {
      if (items == null)
      {
        throw new System.ArgumentNullException("items");
      }

      foreach (var item in items)
      {
        AddItem(item, sort);
      }
    }

    public override void RemoveItem(object oldItem)
    {
      var mediaItem = (IUIMediaItem)oldItem;

      if (string.IsNullOrEmpty(mediaItem.Genre))
      {
        if (unknownGenre != null)
        {
          unknownGenre.RemoveItem(oldItem);

          if (unknownGenre.Items.Count == 0)
          {
            ProtectedItems.Remove(unknownGenre);
            unknownGenre = null;
            ProtectedItemCount = ProtectedItems.Count;
          }
        }
      }
      else
      {
        // itemIndex counts children whose genre sorts before the item's; the unknown child
        // compares as -1 and so ends the scan, as does a larger genre.
        var itemIndex = 0;
        foreach (CustomGroup group in ProtectedItems)
        {
          var result = 0;
          if (unknownGenre == group)
          {
            result = -1;
          }
          else
          {
            result = string.Compare(mediaItem.Genre, (string)group.Name,
              StringComparison.CurrentCultureIgnoreCase);
          }

          if (result > 0)
          {
            itemIndex++;
          }
          else if (result == 0)
          {
            group.RemoveItem(oldItem);
            if (group.Items.Count == 0)
            {
              // The counted index equals the child's position because every earlier child sorted
              // before it.
              ProtectedItems.RemoveAt(itemIndex);
              ProtectedItemCount = ProtectedItems.Count;
            }

            break;
          }
          else
          {
            break;
          }
        }
      }

      base.RemoveItem(oldItem);
    }

    /// <summary>
    /// Same pass as the album container: a snapshot of ProtectedItems is iterated and emptied
    /// children are dropped. Items already taken are not offered to later children, and the loop
    /// ends when one child takes every remaining item.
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
            if (group == unknownGenre)
            {
              unknownGenre = null;
            }

            ProtectedItems.Remove(group);
            ProtectedItemCount = ProtectedItems.Count;
          }

          result.AddRange(base.RemoveUpdatedItems(removedItems));
          if (removedItems.Count() == items.Count())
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
  }
}
