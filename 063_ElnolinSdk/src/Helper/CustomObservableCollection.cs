/*
 * Extends ObservableCollection with a HashSet of the items present, so adds can skip duplicates
 * and removals can test membership without scanning the list. The methods with Internal in their
 * names change the protected Items list and the set together and raise no events. AddRange,
 * RemoveRange and Replace wrap them and raise one CollectionChanged for the whole batch, and
 * UpdateRange does its own add and remove pass before raising a single event. The set is updated
 * only by these methods, the collection constructor and the ClearItems override, so items inserted
 * through the inherited single-item methods are not recorded in it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Collections.ObjectModel;

using Ellemex.Library.Extensions;

namespace Elnolin.Sdk.Helper
{
 public class CustomObservableCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>
 {
  class ReadOnlyList : ReadOnlyCollection<T>
  {
   public ReadOnlyList(IList<T> source)
     : base(source)
   {
   }

   public IList<T> WrappedList
   {
    get { return this.Items; }
   }
  }

  public CustomObservableCollection()
  {
  }

  /// <summary>
  /// The base copies the source into Items, and the set is built from that copy; duplicates in the
  /// source stay in the list but appear once in the set.
  /// </summary>
  public CustomObservableCollection(IEnumerable<T> collection)
    : base(collection)
  {
   itemsHashSet = new HashSet<T>(this.Items);
  }

  public ReadOnlyCollection<T> InternalItems
  {
   get
   {
    if (_internalItems == null || _internalItems.WrappedList != this.Items)
    {
     _internalItems = new ReadOnlyList(this.Items);
    }
    return _internalItems;
   }
  }

  public void ClearInternalItems()
  {
   itemsHashSet.Clear();
   this.Items.Clear();
  }

  public bool AddInternalItem(T item)
  {
   if (item == null)
   {
    throw new ArgumentNullException("item");
   }

   if (!itemsHashSet.Contains(item))
   {
    itemsHashSet.Add(item);
    this.Items.Add(item);
    return true;
   }

   return false;
  }

  public bool RemoveInternalItem(T item)
  {
   if (item == null)
   {
    throw new ArgumentNullException("item");
   }

   if (itemsHashSet.Contains(item))
   {
    itemsHashSet.Remove(item);
    this.Items.Remove(item);
    return true;
   }

   return false;
  }

  /// <summary>
  /// When the set is empty, the input goes through ReplaceInternal unchanged and the live Items
  /// list is returned, so duplicates are kept: [a, a, b] gives Items a, a, b and set {a, b}.
  /// Otherwise the input is de-duplicated, items already in the set are filtered out, and only the
  /// appended ones are returned. ToList fixes that result before the loop, because a deferred Where
  /// enumerated after the loop would find every item in the set and yield nothing.
  /// </summary>
  public IEnumerable<T> AddInternalRange(IEnumerable<T> items)
  {
   if (items == null)
   {
    throw new ArgumentNullException("items");
   }

   if (!itemsHashSet.Any())
   {
    ReplaceInternal(items);
    return this.Items;
   }

   var distinctHashSet = items.Distinct();

   var newItems = distinctHashSet.Where(item => !itemsHashSet.Contains(item)).ToList();
   foreach (var newItem in newItems)
   {
    itemsHashSet.Add(newItem);
    this.Items.Add(newItem);
   }

   return newItems;
  }

  public void ReplaceInternal(IEnumerable<T> items)
  {
   if (items == null)
   {
    throw new ArgumentNullException("items");
   }

   // actually replacing the internal items source is more expensive so avoid it

   this.Items.Clear();

   foreach (var item in items)
   {
    this.Items.Add(item);
   }

   itemsHashSet = new HashSet<T>(this.Items);
  }

  /// <summary>
  /// Returns null, not an empty set, when no input item is present. The loop walks the list from
  /// the end so RemoveAt does not shift indices still to be visited, and it stops once there have
  /// been as many removals as distinct matches. Example: Items a, b, c and input [c, a, x] give {c,
  /// a}; index 2 removes c, index 0 removes a, and the loop breaks.
  /// </summary>
  public IEnumerable<T> RemoveInternalRange(IEnumerable<T> items)
  {
   if (items == null)
   {
    throw new ArgumentNullException("items");
   }

   var removedHashSet = new HashSet<T>(items.Where(item => itemsHashSet.Contains(item)));

   if (!removedHashSet.Any())
   {
    return null;
   }

   int countToRemove = removedHashSet.Count;

   for (int i = Items.Count - 1; i >= 0; --i)
   {
    var item = this.Items[i];
    if (removedHashSet.Contains(item))
    {
     itemsHashSet.Remove(item);

     this.Items.RemoveAt(i);

     if (--countToRemove == 0)
     {
      break;
     }
    }
   }

   return removedHashSet;
  }

  public void Replace(IEnumerable<T> items)
  {
   this.ReplaceInternal(items);
   ReportReset();
  }

  /// <summary>
  /// Appends add and modified items that are not in the set yet, removes present removed items from
  /// the end of the list, and raises at most one event. Every list is materialised before anything
  /// changes, so the Where filters see the set as it was. Example: set {a, b}, add [c], removed
  /// [b], modified [a]: b is removed, c is appended, and Replace is raised with new [a, c] and old
  /// [a, b]. If modified is empty but rest is not, Remove is raised instead.
  /// </summary>
  public void UpdateRange(IEnumerable<T> addItems, IEnumerable<T> removedItems, IEnumerable<T> modifiedItems)
  {
   if (addItems == null)
   {
    throw new ArgumentNullException("addItems");
   }
   if (removedItems == null)
   {
    throw new ArgumentNullException("removedItems");
   }
   if (modifiedItems == null)
   {
    throw new ArgumentNullException("modifiedItems");
   }

   var addedHashSet = addItems.Concat(modifiedItems).Where(item => !itemsHashSet.Contains(item)).ToList();
   var removedHashSet = new HashSet<T>(removedItems.Where(item => itemsHashSet.Contains(item)));

   var modified = modifiedItems.Concat(addItems.Where(item => !itemsHashSet.Contains(item))).ToList();
   var rest = modifiedItems.Concat(removedItems.Where(item => itemsHashSet.Contains(item))).ToList();

   if (addedHashSet.Count > 0 || removedHashSet.Count > 0)
   {
    int countToRemove = removedHashSet.Count;

    for (int i = Items.Count - 1; i >= 0; --i)
    {
     var oldItem = this.Items[i];

     if (removedHashSet.Contains(oldItem))
     {
      itemsHashSet.Remove(oldItem);

      this.Items.RemoveAt(i);

      if (--countToRemove == 0)
      {
       break;
      }
     }
    }

    foreach (var newItem in addedHashSet)
    {
     this.Items.Add(newItem);
     itemsHashSet.Add(newItem);
    }
   }

   if (modified.Any())
   {
    this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, modified, rest));
   }
   else if (rest.Any())
   {
    this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, rest));
   }
  }

  /// <summary>
  /// The count taken before the add becomes the start index of the Add event, since new items are
  /// appended. No event is raised when nothing new was added.
  /// </summary>
  public void AddRange(IEnumerable<T> items)
  {
   int countBeforeAdd = this.Items.Count;
   var newItems = AddInternalRange(items).ToList();

   if (!newItems.Any())
   {
    return;
   }

   this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newItems, countBeforeAdd));
  }

  public void RemoveRange(IEnumerable<T> items)
  {
   var removedItems = RemoveInternalRange(items);

   if (removedItems.IsNullOrEmpty())
   {
    return;
   }

   this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItems.ToList()));
  }

  public void ReportCollectionChanged(NotifyCollectionChangedEventArgs e)
  {
   OnCollectionChanged(e);
  }

  public void ReportReset()
  {
   this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
  }

  /// <summary>
  /// Runs when the inherited Clear is called; the set is emptied so it matches the list.
  /// </summary>
  protected override void ClearItems()
  {
   itemsHashSet.Clear();

   base.ClearItems();
  }

  /// <summary>
  /// Initialised here so the parameterless constructor starts with an empty set.
  /// </summary>
  private HashSet<T> itemsHashSet = new HashSet<T>();
  private ReadOnlyList _internalItems;
 }
}
