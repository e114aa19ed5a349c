namespace Elnolin.Sdk {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using Elnolin.Sdk.GroupingList;

  /// <summary>
  /// One group of a <see cref="GroupingCollectionView"/>: a header and its items, kept in the order
  /// of the group description (ItemComparer), with the selected items of the group. Groups compare
  /// by header, so the view keeps them sorted and finds one by a probe with the same header.
  /// Inserting and removing items raises ItemsChanged with the index the view gave for the group
  /// (-1 while the group is not in the view yet); a change of selection raises SelectedItemsChanged.
  /// </summary>
  public class Group : IComparable<Group>, IComparable {
    private readonly List<object> items;
    private readonly List<object> selectedItems = new List<object>();

    public Group(object header, OrderedGroupDescription itemComparer, IEnumerable<object> items) {
      this.Header = header;
      this.ItemComparer = itemComparer;
      this.items = items == null ? new List<object>() : items.ToList();
      if (itemComparer != null) {
        this.items.Sort(itemComparer);
      }
      this.Items = new ReadOnlyCollection<object>(this.items);
    }

    public event EventHandler<CollectionChangedEventArgs> ItemsChanged;

    public event EventHandler SelectedItemsChanged;

    public object Header { get; private set; }

    public OrderedGroupDescription ItemComparer { get; private set; }

    public ReadOnlyCollection<object> Items { get; private set; }

    public int ItemCount {
      get { return this.items.Count; }
    }

    public bool IsEmpty {
      get { return this.items.Count == 0; }
    }

    public IEnumerable<object> SelectedItems {
      get { return this.selectedItems; }
    }

    public object this[int index] {
      get { return this.items[index]; }
    }

    /// <summary>
    /// The item at the index, or null where the index is outside the group.
    /// </summary>
    public object ItemAt(int index) {
      return index >= 0 && index < this.items.Count ? this.items[index] : null;
    }

    /// <summary>
    /// Inserts the item at its place in the order of ItemComparer.
    /// </summary>
    public void InsertItem(int groupIndex, object item) {
      int itemIndex = this.FindInsertionPoint(item);
      this.items.Insert(itemIndex, item);
      this.OnItemsChanged(new CollectionChangedEventArgs(CollectionChange.ItemAdded, new CompoundIndex(groupIndex, itemIndex), this, item));
    }

    public void InsertRange(int groupIndex, IEnumerable<object> newItems) {
      if (newItems == null) {
        throw new ArgumentNullException("newItems");
      }

      foreach (var item in newItems.ToList()) {
        this.InsertItem(groupIndex, item);
      }
    }

    /// <summary>
    /// Removes the item (and its selection); an item that is not in the group is ignored.
    /// </summary>
    public void RemoveItem(int groupIndex, object item) {
      int itemIndex = this.items.IndexOf(item);
      if (itemIndex < 0) {
        return;
      }

      this.items.RemoveAt(itemIndex);
      bool wasSelected = this.selectedItems.Remove(item);
      this.OnItemsChanged(new CollectionChangedEventArgs(CollectionChange.ItemRemoved, new CompoundIndex(groupIndex, itemIndex), this, item));
      if (wasSelected) {
        this.OnSelectedItemsChanged();
      }
    }

    public void SelectItem(object item) {
      if (this.items.Contains(item) && !this.selectedItems.Contains(item)) {
        this.selectedItems.Add(item);
        this.OnSelectedItemsChanged();
      }
    }

    /// <summary>
    /// Selects the items from the first to the last index (both included; a last index beyond the
    /// group stops at its end).
    /// </summary>
    public void SelectRange(int firstIndex, int lastIndex) {
      bool changed = false;
      int last = Math.Min(lastIndex, this.items.Count - 1);
      for (int index = Math.Max(0, firstIndex); index <= last; index++) {
        object item = this.items[index];
        if (!this.selectedItems.Contains(item)) {
          this.selectedItems.Add(item);
          changed = true;
        }
      }

      if (changed) {
        this.OnSelectedItemsChanged();
      }
    }

    public void ClearSelection() {
      if (this.selectedItems.Count > 0) {
        this.selectedItems.Clear();
        this.OnSelectedItemsChanged();
      }
    }

    public int CompareTo(Group other) {
      if (other == null) {
        return 1;
      }

      return Comparer.Default.Compare(this.Header, other.Header);
    }

    public int CompareTo(object obj) {
      return this.CompareTo(obj as Group);
    }

    public override string ToString() {
      return this.Header == null ? string.Empty : this.Header.ToString();
    }

    private int FindInsertionPoint(object item) {
      if (this.ItemComparer == null) {
        return this.items.Count;
      }

      int index = this.items.BinarySearch(item, this.ItemComparer);
      return index < 0 ? ~index : index;
    }

    private void OnItemsChanged(CollectionChangedEventArgs e) {
      var handler = this.ItemsChanged;
      if (handler != null) {
        handler(this, e);
      }
    }

    private void OnSelectedItemsChanged() {
      var handler = this.SelectedItemsChanged;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }
  }
}
