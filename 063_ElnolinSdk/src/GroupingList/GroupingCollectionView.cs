/*
 * Keeps items in named groups and offers them both as one flat sequence and as positions
 * (CompoundIndex) made of a group index and an item index. Groups are built from ordered feeds by
 * cutting each feed into runs of consecutive items that share a group name. Populate may read
 * feeds off the dispatcher thread and posts each finished group to the dispatcher, where
 * InsertGroup puts it in sorted place and raises change events. Three shared positions (top item,
 * focused item and selection anchor) are moved by scrolling and keyboard navigation, counted in
 * rows of itemsPerRow. OnCollectionChanged shifts these positions after every group or item
 * change. Many members call VerifyAccess, so they must run on the dispatcher thread.
 */
namespace Elnolin.Sdk.GroupingList {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Linq;
  using System.Windows;
  using System.Windows.Input;
  using System.Windows.Threading;
  using Ellemex;
  using Ellemex.Framework.MediaLibrary.Helper;
  using Ellemex.Library.Extensions;
  using Ellemex.Medialib;
  using Ellemex.MediaLibrary;

  public class GroupingCollectionView : DispatcherObject, INotifyPropertyChanged, IGroupingCollectionView, IEnumerable, System.Collections.Specialized.INotifyCollectionChanged {
    private OrderedGroupDescription groupDescription;

    /// <summary>
    /// Every insertion goes to the complement of a failed List.BinarySearch, so the list stays in
    /// the order that BinarySearch expects; position-based code depends on this order.
    /// </summary>
    private List<Group> groups = new List<Group>();

    /// <summary>
    /// Selected items in the order they were first seen selected; the SelectedItems getter rebuilds
    /// it from the groups on each read.
    /// </summary>
    private IList<object> orderSelectedItems = new List<object>();

    /// <summary>
    /// True while a SelectedItemsChanged callback is queued and has not yet run, so a burst of
    /// group notifications collapses into one event.
    /// </summary>
    private bool isSelectedItemsChangeNotificationPending;

    /// <summary>
    /// Volatile because Populate and CreateGroup read it on whatever thread runs them, while
    /// CancelPopulation can set it from the library unloading event.
    /// </summary>
    private volatile bool isPopulationCanceled;

    private CompoundIndex topItem = CompoundIndex.Undefined;

    private CompoundIndex lastItem = CompoundIndex.Undefined;

    /// <summary>
    /// Maps each navigation key to a focus move that reports whether focus changed. Space moves
    /// nothing and returns true, so it still counts as a navigation key. Next and Prior are Page
    /// Down and Page Up.
    /// </summary>
    private static readonly Dictionary<Key, Func<GroupingCollectionView, int, int, bool>> NavigationMap = new Dictionary<Key, Func<GroupingCollectionView, int, int, bool>> {
      {
        Key.Space,
        (self, itemsPerRow, visibleRows) => true
      }, {
        Key.Up,
        (self, itemsPerRow, visibleRows) => self.MoveFocusUp(itemsPerRow)
      }, {
        Key.Down,
        (self, itemsPerRow, visibleRows) => self.MoveFocusDown(itemsPerRow)
      }, {
        Key.Left,
        (self, itemsPerRow, visibleRows) => self.MoveFocusLeft()
      }, {
        Key.Right,
        (self, itemsPerRow, visibleRows) => self.MoveFocusRight()
      }, {
        Key.Next,
        (self, itemsPerRow, visibleRows) => self.MoveFocusPageDown(itemsPerRow, visibleRows)
      }, {
        Key.Prior,
        (self, itemsPerRow, visibleRows) => self.MoveFocusPageUp(itemsPerRow, visibleRows)
      }, {
        Key.Home,
        (self, itemsPerRow, visibleRows) => self.MoveFocusHome()
      }, {
        Key.End,
        (self, itemsPerRow, visibleRows) => self.MoveFocusEnd()
      }
    };

    private CompoundIndex focusedItem = CompoundIndex.Undefined;

    /// <summary>
    /// Fixed end of a range selection; ExtendSelectionToFocusedItem selects from here to the
    /// focused item.
    /// </summary>
    private CompoundIndex extendedSelectionAnchor = CompoundIndex.Undefined;

    public GroupingCollectionView(OrderedGroupDescription groupDescription) {
      if ((object)groupDescription == null) {
        throw new ArgumentNullException("groupDescription");
      }

      // Positions follow item and group changes unless a caller turns this off.
      this.DoAdjust = true;

      this.groupDescription = groupDescription;

      // Stops any running population when the local library unloads.
      MediaLibraries.LocalLibrary.MediaLibraryUnloading += (sender, args) => this.CancelPopulation();
    }

    /// <summary>
    /// Carries group and item detail, while the INotifyCollectionChanged event below only ever
    /// reports Reset.
    /// </summary>
    public event EventHandler<CollectionChangedEventArgs> CollectionChanged;

    // A list (GroupingListBox) takes the view as its ItemsSource: it lists the items of all groups
    // and reads them again after each change.
    private System.Collections.Specialized.NotifyCollectionChangedEventHandler itemsChanged;

    event System.Collections.Specialized.NotifyCollectionChangedEventHandler System.Collections.Specialized.INotifyCollectionChanged.CollectionChanged {
      add { this.itemsChanged += value; }
      remove { this.itemsChanged -= value; }
    }

    /// <summary>
    /// Items calls VerifyAccess, so enumeration must start on the dispatcher thread.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator() {
      return this.Items.GetEnumerator();
    }

    public event EventHandler SelectedItemsChanged;

    public event EventHandler RedrawRequired;

    public event EventHandler NewDataAvailable;

    public event EventHandler PopulationFinished;

    /// <summary>
    /// AsReadOnly wraps the live list, so callers see later inserts and removals.
    /// </summary>
    public ReadOnlyCollection<Group> Groups {
      get { return this.groups.AsReadOnly(); }
    }

    /// <summary>
    /// Gives subclasses the live list; changes made through it bypass the event wiring and position
    /// updates.
    /// </summary>
    protected IList<Group> InternalGroups {
      get { return this.groups; }
    }

    /// <summary>
    /// No event fires when the value is the same. On a change, RedrawRequired is raised before
    /// PropertyChanged for TopItem.
    /// </summary>
    public CompoundIndex TopItem {
      get { return this.topItem; }

      set {
        if (this.topItem != value) {
          this.topItem = value;
          this.OnRedrawRequired();
          this.OnTopItemChanged();
        }
      }
    }

    public CompoundIndex LastItem {
      get { return this.lastItem; }

      set {
        if (this.lastItem != value) {
          this.lastItem = value;
          this.OnPropertyChanged("LastItem");
        }
      }
    }

    public CompoundIndex FocusedItem {
      get { return this.focusedItem; }
    }

    public bool IsEmpty {
      get { return !this.Items.Any(); }
    }

    /// <summary>
    /// The setter is the only way to clear the flag once CancelPopulation has set it; until it is
    /// cleared, Populate stops at once.
    /// </summary>
    public bool IsPopulationCanceled {
      get { return this.isPopulationCanceled; }

      set { this.isPopulationCanceled = value; }
    }

    public int Count {
      get {
        this.VerifyAccess();

        return this.groups.Sum(group => group.ItemCount);
      }
    }

    /// <summary>
    /// SelectMany is lazy, so an enumeration reads the groups as they are at that moment;
    /// VerifyAccess checks only the call to the getter.
    /// </summary>
    public IEnumerable<object> Items {
      get {
        this.VerifyAccess();

        return this.groups.SelectMany(group => group.Items);
      }
    }

    /// <summary>
    /// Brings the cached order in line with the groups. It drops items that are no longer selected,
    /// then appends new ones in group order. Example: cache [B, A] with A and C now selected gives
    /// [A, C]. The cache itself is returned, so a list held by a caller changes on the next read.
    /// </summary>
    public IEnumerable<object> SelectedItems {
      get {
        this.VerifyAccess();
        var currentSelection = this.groups.SelectMany(
          group =>
          group.SelectedItems
        );

        foreach (var item in orderSelectedItems.Except(currentSelection).ToList()) {
          orderSelectedItems.Remove(item);
        }

        foreach (var toAdd in currentSelection.Where(it => !orderSelectedItems.Contains(it)).ToList()) {
          orderSelectedItems.Add(toAdd);
        }

        return orderSelectedItems;
      }
    }

    public OrderedGroupDescription GroupDescription {
      get { return this.groupDescription; }

      // Regroups the existing items under the new description. Items are fed in their old flat
      // order, each run of same-name items becomes a group, and runs whose name already exists are
      // merged. Positions are then found again by item, and listeners get a Reset.
      set {
        this.VerifyAccess();

        if ((object)this.groupDescription != (object)value) {
          this.groupDescription = value;

          // With no groups, only the description is stored; Populate will use it.
          if (this.groups.Count == 0) {
            return;
          }

          List<Group> oldGroups = this.groups;
          this.groups = new List<Group>();

          IEnumerable<object> oldItems = oldGroups.SelectMany(group => group.Items);

          foreach (Group group in oldGroups) {
            // Detaches the old groups so their later changes no longer reach this view.
            group.ItemsChanged -= this.group_ItemsChanged;

            group.SelectedItemsChanged -= this.group_SelectedItemsChanged;
          }

          using (var enumerator = new PreviewEnumerator<object>(oldItems)) {
            Group group;
            // Each call takes the next run of same-name items from the shared enumerator. It
            // returns null once the enumerator's Current is null.
            while ((group = this.CreateGroup(value, enumerator)) != null) {
              int insertionPoint = this.groups.BinarySearch(group);
              // A negative result is the complement of the position that keeps the list sorted.
              if (insertionPoint < 0) {
                this.groups.Insert(~insertionPoint, group);
                group.ItemsChanged += this.group_ItemsChanged;

                group.SelectedItemsChanged += this.group_SelectedItemsChanged;
              } else {
                // A later run with an existing name is merged without reporting, so the old
                // indices stay valid for TransposeIndex below.
                Group existingGroup = this.groups[insertionPoint];
                existingGroup.ItemsChanged -= this.group_ItemsChanged;
                existingGroup.InsertRange(insertionPoint, group.Items);
                existingGroup.ItemsChanged += this.group_ItemsChanged;
              }
            }
          }

          CompoundIndex newTopItem = TransposeIndex(oldGroups, this.groups, this.TopItem);

          // An equal index can now point at a different item, so listeners are still told about
          // TopItem.
          if (this.TopItem == newTopItem) {
            this.OnTopItemChanged();
          } else {
            this.TopItem = newTopItem;
          }

          // Focus and anchor are set directly, so no events are raised for them.
          this.focusedItem = TransposeIndex(oldGroups, this.groups, this.focusedItem);
          this.extendedSelectionAnchor = TransposeIndex(oldGroups, this.groups, this.extendedSelectionAnchor);

          // AdjustItemIndex has no case for Reset, so the positions just worked out pass through
          // OnCollectionChanged unchanged.
          this.OnCollectionChanged(
            new CollectionChangedEventArgs(
              CollectionChange.Reset,
              new CompoundIndex(),
              null,
              null
              )
            );
        }
      }
    }

    /// <summary>
    /// Replaces the selection group by group. Each group is cleared, then the given items it
    /// contains are selected. Items not found in any group are ignored. Intersect drops duplicates.
    /// </summary>
    public void SelectItems(IEnumerable<object> items) {
      this.VerifyAccess();
      foreach (Group group in this.groups) {
        group.ClearSelection();
        Group thisGroup = group;

        group.Items.Intersect(items).ToList().ForEach(item => thisGroup.SelectItem(item));
      }
    }

    public void ClearSelection() {
      this.VerifyAccess();
      foreach (Group group in this.groups) {
        group.ClearSelection();
      }
    }

    /// <summary>
    /// Moves TopItem back until a forward scroll would be possible or the start is reached, so
    /// trailing rows do not leave the view half empty. Example: one group of 10 items, 4 per row, 3
    /// visible rows, top at item 8. Forward fails, so the top steps back to 4. Forward fails again,
    /// so it steps back to 0. Backward then fails and TopItem becomes (0,0).
    /// </summary>
    public void EnsureViewIsFilled(int itemsPerRow, int visibleRows) {
      CompoundIndex scrollTarget = this.TopItem;
      bool scrolled = false;

      while (!this.CalculateScrollTarget(Direction.Forward, itemsPerRow, visibleRows, ref scrollTarget)) {
        if (!this.CalculateScrollTarget(Direction.Backward, itemsPerRow, visibleRows, ref scrollTarget)) {
          break;
        }

        scrolled = true;
      }

      if (scrolled) {
        this.TopItem = scrollTarget;
      }
    }

    /// <summary>
    /// On failure the target stays as it was, so assigning it raises no event.
    /// </summary>
    public bool Scroll(Direction direction, int itemsPerRow, int visibleRows) {
      CompoundIndex scrollTarget = this.TopItem;

      bool result = this.CalculateScrollTarget(direction, itemsPerRow, visibleRows, ref scrollTarget);

      this.TopItem = scrollTarget;

      return result;
    }

    /// <summary>
    /// Runs the same calculation without assigning TopItem.
    /// </summary>
    public bool CanScroll(Direction direction, int itemsPerRow, int visibleRows) {
      CompoundIndex scrollTarget = this.TopItem;

      return this.CalculateScrollTarget(direction, itemsPerRow, visibleRows, ref scrollTarget);
    }

    /// <summary>
    /// Moves item by one row. Forward goes to the next row start, or to the next group's first item
    /// past the group's end. It is accepted only if visibleRows rows remain from there on. Backward
    /// goes to the previous row start, or to the last row start of the previous group, and has no
    /// row check. On false, item is left as it was.
    /// </summary>
    internal bool CalculateScrollTarget(Direction direction, int itemsPerRow, int visibleRows, ref CompoundIndex item) {
      this.VerifyAccess();

      if (this.groups.Count == 0) {
        return false;
      }

      // A group index outside the list, such as a position that is not set, cannot be scrolled.
      if (item.GroupIndex >= this.groups.Count || item.GroupIndex < 0) {
        return false;
      }

      Group currentGroup = this.groups[item.GroupIndex];
      if (currentGroup == null) {
        return false;
      }

      if (direction == Direction.Forward) {
        // Start of the next row. Example: 4 per row and item 5 give (5/4+1)*4 = 8.
        int nextStep = (item.ItemIndex / itemsPerRow + 1) * itemsPerRow;
        var result = item;

        if (nextStep >= currentGroup.Items.Count) // end of group reached?
        {
          int nextGroup = item.GroupIndex + 1;
          // In the last group the result stays where it is and only the row check decides.
          if (nextGroup < this.groups.Count) {
            result.GroupIndex = nextGroup;
            result.ItemIndex = 0;
          }
        } else {
          result.ItemIndex = nextStep;
        }

        if (this.EnoughRowsAvailable(result, itemsPerRow, visibleRows)) {
          item = result;
          return true;
        }
      } else {
        int previousOffset = item.ItemIndex / itemsPerRow - 1;
        int offset = previousOffset * itemsPerRow;

        if (offset < 0) // start of group reached?
        {
          int nextGroup = item.GroupIndex - 1;

          if (nextGroup >= 0) {
            item.GroupIndex = nextGroup;
            // Start of the last row. Example: 10 items, 4 per row give (10+3)/4-1 = 2, so item
            // index 8.
            previousOffset = (this.groups[nextGroup].Items.Count + itemsPerRow - 1) / itemsPerRow - 1;

            item.ItemIndex = previousOffset * itemsPerRow;

            return true;
          }
        } else {
          item.ItemIndex = offset;
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Counts the rows from item's row to the end of its group, then adds whole groups until
    /// rowsNeeded is reached. Example: 10 items, 4 per row, item 8 gives ceil(2.5) - ceil(2) = 1
    /// row.
    /// </summary>
    private bool EnoughRowsAvailable(CompoundIndex item, int itemsPerRow, int rowsNeeded) {
      int rowsAvailable = (int)Math.Ceiling((double)this.groups[item.GroupIndex].ItemCount / itemsPerRow) - (int)Math.Ceiling((double)item.ItemIndex / itemsPerRow);
      if (rowsAvailable >= rowsNeeded) {
        return true;
      }

      while (this.groups.Count > ++item.GroupIndex) {
        rowsAvailable += (int)Math.Ceiling((double)this.groups[item.GroupIndex].ItemCount / itemsPerRow);

        if (rowsAvailable >= rowsNeeded) {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Finds the same object in the new groups' flat sequence and converts its flat index back into
    /// a group and item pair.
    /// </summary>
    private static CompoundIndex TransposeIndex(IList<Group> oldGroups, IList<Group> newGroups, CompoundIndex item) {
      if (!item.IsValid) {
        return CompoundIndex.Undefined;
      }

      object currentItem = oldGroups[item.GroupIndex].Items[item.ItemIndex];

      int absoluteIndex = newGroups.SelectMany(group => group.Items).IndexOf(currentItem);

      return CompoundIndexFromAbsoluteIndex(newGroups, absoluteIndex);
    }

    /// <summary>
    /// Subtracts each group's size while the index lies beyond that group, adding one to the group
    /// index each time. Example: sizes 3 and 5 with index 4 skip the first group (3 ≤ 4) and give
    /// item index 1 in the next group.
    /// </summary>
    private static CompoundIndex CompoundIndexFromAbsoluteIndex(IEnumerable<Group> groups, int absoluteIndex) {
      CompoundIndex result = new CompoundIndex();
      foreach (var group in groups) {
        if (group.Items.Count <= absoluteIndex) {
          result.GroupIndex++;
          absoluteIndex -= group.Items.Count;
        } else {
          result.ItemIndex = absoluteIndex;
          break;
        }
      }
      return result;
    }

    /// <summary>
    /// Running loops check the flag between items and groups, and queued inserts check it and drop
    /// themselves.
    /// </summary>
    public void CancelPopulation() {
      this.isPopulationCanceled = true;
    }

    /// <summary>
    /// Takes one run-based group from each feed in turn and drops feeds that are used up, until
    /// none remain or population is cancelled. Each group is queued for InsertGroup on the
    /// dispatcher. The final callback is queued last at the same priority, so it runs after the
    /// queued inserts. GroupDescription is read on the calling thread.
    /// </summary>
    public void Populate(params IQueryable[] feeds) {
      if (feeds == null) {
        return;
      }

      var enumerators = new List<PreviewEnumerator<object>>();

      // A cancel seen here returns before the final PopulationFinished callback is queued.
      foreach (var feed in feeds) {
        if (this.isPopulationCanceled) {
          return;
        }

        var enumerator = new PreviewEnumerator<object>(feed);
        enumerators.Add(enumerator);
      }

      while (enumerators.Count > 0 && !this.isPopulationCanceled) {
        if (this.isPopulationCanceled) {
          break;
        }

        int index = 0;
        while (index < enumerators.Count) {
          if (this.isPopulationCanceled) {
            break;
          }

          PreviewEnumerator<object> enumerator = enumerators[index];
          // A null group means this feed has no more items.
          Group group = this.CreateGroup(this.GroupDescription, enumerator);

          if (this.isPopulationCanceled) {
            break;
          }

          if (group != null) {
            this.Dispatcher.BeginInvoke(
              new Action(
                () => {
                  if (this.isPopulationCanceled) {
                    return;
                  }
                  this.InsertGroup(group);
                  this.OnNewDataAvailable();
                }
                ));
            index++;
          } else {
            enumerator.Dispose();
            enumerators.RemoveAt(index);
          }
        }
      }

      this.Dispatcher.BeginInvoke(
        new Action(
          () => {
            this.OnNewDataAvailable();
            this.OnPopulationFinished();
          }
          ));
    }

    /// <summary>
    /// Names the group from the enumerator's Current item, then collects the following items while
    /// their names match. The first item that does not match is left as Current and starts the next
    /// call's group. If enumeration throws or population is cancelled, the items gathered so far
    /// still form a group.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected Group CreateGroup(OrderedGroupDescription orderGroupDescription, PreviewEnumerator<object> enumerator) {
      if ((object)orderGroupDescription == null) {
        throw new ArgumentNullException("orderGroupDescription");
      }

      if (enumerator == null) {
        throw new ArgumentNullException("enumerator");
      }

      object firstItem = enumerator.Current;
      if (firstItem == null) {
        return null;
      }

      object groupName = orderGroupDescription.GroupNameFromItem(firstItem, 0, CultureInfo.CurrentCulture);
      var items = new List<object> {
        firstItem
      };

      try {
        while (enumerator.MoveNext()) {
          if (this.isPopulationCanceled) {
            break;
          }

          object item = enumerator.Current;
          if (!orderGroupDescription.NamesMatch(groupName, orderGroupDescription.GroupNameFromItem(item, 0, CultureInfo.CurrentCulture))) {
            break;
          }

          items.Add(item);
        }
      }
      catch (Exception e) {
        MHStackTrace.Instance.Trace(e);
      }

      return new Group(groupName, orderGroupDescription, items);
    }

    /// <summary>
    /// A group built with another description is split again by the current one: each part is
    /// merged into the group with an equal header or inserted as a new group through this method. A
    /// group built with the current description is merged if BinarySearch finds its name. Otherwise
    /// it is inserted in sorted place, wired up and reported as GroupAdded.
    /// </summary>
    protected void InsertGroup(Group group) {
      this.VerifyAccess();

      if (group == null) {
        throw new ArgumentNullException("group");
      }

      int insertionPoint = 0;

      if ((object)group.ItemComparer != (object)this.GroupDescription) {
        foreach (var newGroupGroupBy in group.Items.GroupBy(item => this.GroupDescription.GroupNameFromItem(item, 0, CultureInfo.CurrentCulture))) {
          object header = newGroupGroupBy.Key;

          int existingGroupIndex = this.groups.FindIndex(item => item.Header.Equals(header));

          if (existingGroupIndex >= 0) {
            this.groups[existingGroupIndex].InsertRange(existingGroupIndex, newGroupGroupBy);
          } else {
            this.InsertGroup(new Group(header, this.GroupDescription, newGroupGroupBy.ToList()));
          }
        }
      } else {
        if (this.groups.Count > 0) {
          int existingGroupIndex = this.groups.BinarySearch(group);

          if (existingGroupIndex >= 0) {
            // A merge is reported only by the group's own ItemsChanged, not as GroupAdded.
            this.groups[existingGroupIndex].InsertRange(existingGroupIndex, group.Items);
            return;
          }
          insertionPoint = ~existingGroupIndex;
        }

        this.groups.Insert(insertionPoint, group);

        group.SelectedItemsChanged += this.group_SelectedItemsChanged;
        group.ItemsChanged += this.group_ItemsChanged;
        this.OnCollectionChanged(new CollectionChangedEventArgs(CollectionChange.GroupAdded, new CompoundIndex(insertionPoint, 0), group, null));
      }
    }

    /// <summary>
    /// Forwards the group's change, then removes the group once it is empty and reports
    /// GroupRemoved after the item change. Removal uses e.Index.GroupIndex, so the event must carry
    /// the group's current list position; callers pass that position as the first argument to
    /// RemoveItem, InsertItem and InsertRange.
    /// </summary>
    private void group_ItemsChanged(object sender, CollectionChangedEventArgs e) {
      this.OnCollectionChanged(e);

      var group = (Group)sender;
      if (group.IsEmpty) {
        group.SelectedItemsChanged -= this.group_SelectedItemsChanged;
        group.ItemsChanged -= this.group_ItemsChanged;
        this.groups.RemoveAt(e.Index.GroupIndex);

        this.OnCollectionChanged(new CollectionChangedEventArgs(CollectionChange.GroupRemoved, e.Index, e.Group, e.Item));
      }
    }

    /// <summary>
    /// When false, OnCollectionChanged leaves positions alone, except when the view becomes empty
    /// or gets its first group.
    /// </summary>
    public bool DoAdjust {
      get;
      set;
    }

    /// <summary>
    /// Shifts a position for one change. Example for removal at (1,2): (1,5) becomes (1,4), and
    /// (1,2) becomes (1,1), never below 0. After a group removal the list is already shorter, so a
    /// position in the removed group moves to item 0 of the group now at that index, or of the last
    /// group.
    /// </summary>
    private CompoundIndex AdjustItemIndex(CollectionChangedEventArgs e, CompoundIndex item) {
      if (!DoAdjust) {
        return item;
      }

      switch (e.Change) {
      case CollectionChange.ItemRemoved: {
          if (item.GroupIndex == e.Index.GroupIndex) {
            if (item.ItemIndex >= e.Index.ItemIndex) {
              if (item.ItemIndex > 0) {
                item.ItemIndex--;
              }
            }
          }
          break;
        }
      case CollectionChange.ItemAdded: {
          if (item.GroupIndex == e.Index.GroupIndex) {
            if (item.ItemIndex >= e.Index.ItemIndex) {
              item.ItemIndex++;
            }
          }
          break;
        }
      case CollectionChange.GroupRemoved: {
          if (item.GroupIndex > e.Index.GroupIndex) {
            item.GroupIndex--;
          } else {
            if (item.GroupIndex == e.Index.GroupIndex) {
              item.ItemIndex = 0;
              if (item.GroupIndex >= this.groups.Count) {
                item.GroupIndex = this.groups.Count - 1;
              }
            }
          }
          break;
        }
      case CollectionChange.GroupAdded: {
          if (item.GroupIndex >= e.Index.GroupIndex) {
            item.GroupIndex++;
          }
          break;
        }
      }

      return item;
    }

    private void group_SelectedItemsChanged(object sender, EventArgs e) {
      this.OnSelectedItemsChanged();
    }

    /// <summary>
    /// Positions are updated before handlers run, so they read current values. The list gets only
    /// Reset, and then reads every item again.
    /// </summary>
    private void OnCollectionChanged(CollectionChangedEventArgs e) {
      this.OnPropertyChanged("IsEmpty");
      this.OnPropertyChanged("Count");

      if (this.groups.Count == 0) {
        this.TopItem = this.focusedItem = this.extendedSelectionAnchor = CompoundIndex.Undefined;
      } else if (this.groups.Count == 1 && e.Change == CollectionChange.GroupAdded) {
        this.TopItem = this.focusedItem = this.extendedSelectionAnchor = CompoundIndex.Zero;
      } else {
        this.TopItem = this.AdjustItemIndex(e, this.TopItem);
        this.focusedItem = this.AdjustItemIndex(e, this.focusedItem);
        this.extendedSelectionAnchor = this.AdjustItemIndex(e, this.extendedSelectionAnchor);
      }

      EventHandler<CollectionChangedEventArgs> handler = this.CollectionChanged;
      if (handler != null) {
        handler(this, e);
      }

      if (this.itemsChanged != null) {
        this.itemsChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
      }
    }

    /// <summary>
    /// Queues one notification per burst. The flag is cleared before handlers run, so a change made
    /// inside a handler queues a new one.
    /// </summary>
    private void OnSelectedItemsChanged() {
      this.VerifyAccess();

      if (this.isSelectedItemsChangeNotificationPending) {
        return;
      }

      this.isSelectedItemsChangeNotificationPending = true;

      this.Dispatcher.BeginInvoke(
        new Action(
          () => {
            this.isSelectedItemsChangeNotificationPending = false;
            EventHandler handler = this.SelectedItemsChanged;
            if (handler != null) {
              handler(this, EventArgs.Empty);
            }
          }
          ));
    }

    private void OnRedrawRequired() {
      EventHandler handler = this.RedrawRequired;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    private void OnTopItemChanged() {
      this.OnPropertyChanged("TopItem");
    }

    private void OnPopulationFinished() {
      EventHandler handler = this.PopulationFinished;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    private void OnNewDataAvailable() {
      EventHandler handler = this.NewDataAvailable;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Applies a batch of changes. Deletions come first, matched to groups by name through a probe
    /// group. Added media items already present count as modified; the other added items join a
    /// group with their name or a new group. Moves are then made for modified items. addedItems and
    /// deletedItems must not be null; modifiedItems may be.
    /// </summary>
    public void UpdateContent(IEnumerable<object> addedItems, IEnumerable<object> deletedItems, IEnumerable<object> modifiedItems) {
      this.VerifyAccess();

      var description = this.GroupDescription;

      foreach(var songGroupBy in deletedItems.GroupBy(item => description.GroupNameFromItem(item, 0, CultureInfo.CurrentCulture)).ToArray()) {
        var header = songGroupBy.Key;

        // A probe group with no items finds the position of the group by name; deletions whose
        // group is missing are skipped.
        int insretionPoint = this.groups.BinarySearch(new Group(header, description, null));
        
        if (insretionPoint >= 0) {
          var group = this.groups[insretionPoint];

          foreach (var item in songGroupBy) {
            // Emptying a group removes it and shifts later groups, so each name is looked up again
            // for its own group.
            group.RemoveItem(insretionPoint, item);
          }
        }
      }

      var mediaItems = addedItems.OfType<IUIMediaItem>().ToList();

      var otherItems = addedItems.Except(mediaItems).ToList();

      // Worked out before any insert, so items added in this batch are not counted as already
      // present.
      var existingItems = this.Items.OfType<IUIMediaItem>().Intersect(mediaItems).ToList();

      var newItems = mediaItems.Except(existingItems).ToList();

      foreach (var songGroupBy in otherItems.Concat(newItems).GroupBy(item => description.GroupNameFromItem(item, 0, CultureInfo.CurrentCulture)).ToArray()) {
        var header = songGroupBy.Key;

        int insretionPoint = this.groups.BinarySearch(new Group(header, description, null));
        
        if (insretionPoint >= 0) {
          var group = this.groups[insretionPoint];
          
          foreach (var item in songGroupBy) {
            group.InsertItem(insretionPoint, item);
          }
        } else {
          var group = new Group(
            header, 
            description,
            songGroupBy.ToList()
            );

          this.InsertGroup(group);
        }
      }

      this.UpdateContent(mediaItems.Except(newItems));

      if (modifiedItems != null) {
        this.UpdateContent(modifiedItems);
      }
    }

    /// <summary>
    /// Moves each item to the group its current name gives. Focus, selection and top position are
    /// noted first and restored afterwards. Only the first group that holds the item is searched.
    /// </summary>
    private void UpdateContent(IEnumerable<object> modifiedItems) {
      OrderedGroupDescription description = this.GroupDescription;

      foreach (var item in modifiedItems) {
        bool wasSelected = false;
        bool wasFocused = false;
        bool wasTop = false;
        CompoundIndex oldTopItem = this.TopItem;

        if (this.focusedItem.IsValid && this.groups[this.focusedItem.GroupIndex].Items.IndexOf(item) == this.focusedItem.ItemIndex) {
          wasFocused = true;
          // While the item is moved, focus is parked at Zero; it is set to the item's new position
          // at the end.
          this.focusedItem = CompoundIndex.Zero;
        }

        for (int index = 0; index < this.groups.Count; index++) {
          int itemIndex = this.groups[index].Items.IndexOf(item);
          if (itemIndex >= 0) {
            // SelectedItems is read before removal, since removal can clear the item's selection.
            wasSelected = SelectedItems.Contains(item);
            this.groups[index].RemoveItem(index, item);
            wasTop = index == oldTopItem.GroupIndex && itemIndex == oldTopItem.ItemIndex;

            break;
          }
        }

        object groupName = description.GroupNameFromItem(item, 0, CultureInfo.CurrentCulture);
        int insertionPoint = this.groups.BinarySearch(new Group(groupName, description, null));
        int newItemIndex = 0;
        
        if (insertionPoint >= 0) {
          Group group = this.groups[insertionPoint];
          group.InsertItem(insertionPoint, item);
          if (wasSelected) {
            group.SelectItem(item);
          }

          newItemIndex = group.Items.IndexOf(item);
        } else {
          var newGroup = new Group(groupName, description, null);
          // The new group holds only this item, so newItemIndex keeps its value of 0.
          newGroup.InsertItem(-1, item);
          
          if (wasSelected) {
            newGroup.SelectItem(item);
          }
          
          this.InsertGroup(newGroup);
          // InsertGroup placed the group at the complement of the failed search, so the search is
          // repeated to get its real index.
          insertionPoint = this.groups.BinarySearch(new Group(groupName, description, null));
        }

        // TopItem was shifted by the removal; it is put back only when the item came back to the
        // same position.
        if (wasTop && oldTopItem.GroupIndex == insertionPoint && oldTopItem.ItemIndex == newItemIndex) {
          this.TopItem = oldTopItem;
        }

        if (wasFocused) {
          this.focusedItem = new CompoundIndex(insertionPoint, newItemIndex);
        }
      }
    }

    internal CompoundIndex GetCompoundIndex(Group group, object item) {
      int itemIndex = group.Items.IndexOf(item);
      // List.IndexOf gives -1 for a group that is not in this view.
      return new CompoundIndex(this.groups.IndexOf(group), itemIndex);
    }

    internal void UpdateExtendedSelectionAnchor() {
      this.extendedSelectionAnchor = this.focusedItem;
    }

    internal void SetFocusedItem(Group group, object item) {
      // Does nothing when the item is already focused.
      if (this.focusedItem.IsValid && this.groups[this.focusedItem.GroupIndex] == @group && @group[this.focusedItem.ItemIndex] == item) {
        return;
      }

      this.focusedItem = this.GetCompoundIndex(@group, item);
    }

    /// <summary>
    /// When focus is not valid, both outputs are null and the result is false.
    /// </summary>
    internal bool GetFocusedItem(out Group group, out object item) {
      if (!this.focusedItem.IsValid) {
        @group = null;
        item = null;
        return false;
      }

      group = this.groups[this.focusedItem.GroupIndex];
      item = group[this.focusedItem.ItemIndex];

      return true;
    }

    internal object GetItem(CompoundIndex index) {
      return this.groups[index.GroupIndex].ItemAt(index.ItemIndex);
    }

    public object TopItemAsObject {
      get {
        return this.TopItem.IsValid ? this.GetItem(this.TopItem) : null;
      }
    }

    internal static bool IsNavigationKey(Key key) {
      return NavigationMap.ContainsKey(key);
    }

    /// <summary>
    /// Throws when the key is not in the map (Dictionary indexer) or when no item is focused
    /// afterwards. Returns whether the move changed focus, and always true for Space.
    /// </summary>
    internal bool MoveFocus(Key key, int itemsPerRow, int visibleRows, out Group newfocusedGroup, out object newfocusedItem) {
      if (visibleRows < 1) {
        throw new ArgumentException("Value must be > 0", "visibleRows");
      }

      if (itemsPerRow < 1) {
        throw new ArgumentException("Value must be > 0", "itemsPerRow");
      }

      bool res = NavigationMap[key](this, itemsPerRow, visibleRows);

      if (!this.GetFocusedItem(out newfocusedGroup, out newfocusedItem)) {
        throw new InvalidOperationException("Focused item is invalid.");
      }

      return res;
    }

    private bool MoveFocusHome() {
      if (this.groups.Count == 0) {
        return false;
      }

      if (this.focusedItem == CompoundIndex.Zero) {
        return false;
      }

      this.focusedItem = CompoundIndex.Zero;
      return true;
    }

    private bool MoveFocusEnd() {
      if (this.groups.Count == 0) {
        return false;
      }

      int lastGroup = this.groups.Count - 1;
      int lastItem = this.groups[lastGroup].Items.Count - 1;

      var endPos = new CompoundIndex(lastGroup, lastItem);

      if (endPos.Equals(this.focusedItem)) {
        return false;
      }

      this.focusedItem = endPos;
      return true;
    }

    /// <summary>
    /// Repeats the one-row scroll step visibleRows times from the focus. Focus ends on a row start,
    /// so its column is lost. Forward steps stop once fewer than visibleRows rows would remain
    /// below.
    /// </summary>
    private bool MoveFocusByPage(Direction direction, int itemsPerRow, int visibleRows) {
      CompoundIndex scrollTarget = this.focusedItem;

      int i;
      for (i = 0; i < visibleRows; i++) {
        this.CalculateScrollTarget(direction, itemsPerRow, visibleRows, ref scrollTarget);
      }

      if (scrollTarget.Equals(this.focusedItem)) {
        return false;
      }

      this.focusedItem = scrollTarget;

      return true;
    }

    private bool MoveFocusPageUp(int itemsPerRow, int visibleRows) {
      return this.MoveFocusByPage(Direction.Backward, itemsPerRow, visibleRows);
    }

    private bool MoveFocusPageDown(int itemsPerRow, int visibleRows) {
      return this.MoveFocusByPage(Direction.Forward, itemsPerRow, visibleRows);
    }

    /// <summary>
    /// Moves to the previous item, or to the last item of the previous group.
    /// </summary>
    private bool MoveFocusLeft() {
      if (this.focusedItem.ItemIndex > 0) {
        this.focusedItem.ItemIndex = this.focusedItem.ItemIndex - 1;
        return true;
      }

      if (this.focusedItem.GroupIndex > 0) {
        this.focusedItem.GroupIndex = this.focusedItem.GroupIndex - 1;
        this.focusedItem.ItemIndex = this.groups[this.focusedItem.GroupIndex].Items.Count - 1;
        return true;
      }

      return false;
    }

    /// <summary>
    /// Moves to the next item, or to the first item of the next group.
    /// </summary>
    private bool MoveFocusRight() {
      int currentItemCount = this.groups[this.focusedItem.GroupIndex].Items.Count;

      if (this.focusedItem.ItemIndex < currentItemCount - 1) {
        this.focusedItem.ItemIndex = this.focusedItem.ItemIndex + 1;
        return true;
      }

      int lastGroup = this.groups.Count - 1;
      if (this.focusedItem.GroupIndex < lastGroup) {
        this.focusedItem.GroupIndex = this.focusedItem.GroupIndex + 1;
        this.focusedItem.ItemIndex = 0;
        return true;
      }

      return false;
    }

    /// <summary>
    /// Moves one row up in the same column. From a group's first row it goes to the last row of the
    /// previous group, clamped to its last item. Example: previous group of 10, 4 per row, column 3
    /// gives 2*4+3 = 11, clamped to 9.
    /// </summary>
    private bool MoveFocusUp(int itemsPerRow) {
      if (this.focusedItem.ItemIndex >= itemsPerRow) {
        this.focusedItem.ItemIndex = this.focusedItem.ItemIndex - itemsPerRow;
        return true;
      }

      int previousGroupIndex = this.focusedItem.GroupIndex - 1;
      if (previousGroupIndex >= 0) {
        int itemCount = this.groups[previousGroupIndex].Items.Count;
        int columnIndex = GetColumnIndex(this.focusedItem.ItemIndex, itemsPerRow);
        int lastRowIndex = GetLastRowIndex(itemCount, itemsPerRow);

        this.focusedItem.GroupIndex = previousGroupIndex;
        this.focusedItem.ItemIndex = Math.Min(itemCount - 1, GetItemIndex(lastRowIndex, columnIndex, itemsPerRow));

        return true;
      }

      return false;
    }

    /// <summary>
    /// Moves one row down in the same column. If the next row is shorter, it goes to the group's
    /// last item; from the last row it goes to the next group's first row. Example: 10 items, 4 per
    /// row: 5 goes to 9, 6 goes to 9, and 9 goes to the next group at column 1.
    /// </summary>
    private bool MoveFocusDown(int itemsPerRow) {
      if (this.groups.Count == 0) {
        return false;
      }

      int itemCount = this.groups[this.focusedItem.GroupIndex].Items.Count;

      if (this.focusedItem.ItemIndex + itemsPerRow < itemCount) {
        this.focusedItem.ItemIndex = this.focusedItem.ItemIndex + itemsPerRow;
        return true;
      }

      if (GetRowIndex(this.focusedItem.ItemIndex, itemsPerRow) < GetRowIndex(itemCount - 1, itemsPerRow)) {
        this.focusedItem.ItemIndex = itemCount - 1;
        return true;
      }

      int nextGroupIndex = this.focusedItem.GroupIndex + 1;
      if (nextGroupIndex < this.groups.Count) {
        int nextItemCount = this.Groups[nextGroupIndex].Items.Count - 1;
        int columnIndex = GetColumnIndex(this.focusedItem.ItemIndex, itemsPerRow);

        this.focusedItem.GroupIndex = nextGroupIndex;
        this.focusedItem.ItemIndex = Math.Min(nextItemCount, columnIndex);

        return true;
      }
      return false;
    }

    /// <summary>
    /// Selects every item between anchor and focus, ends included, across groups. Earlier
    /// selections are not cleared. If no anchor is set, it starts at the focus. int.MaxValue marks
    /// a range that runs to the group's end.
    /// </summary>
    internal void ExtendSelectionToFocusedItem() {
      if (!this.focusedItem.IsValid) {
        return;
      }

      if (!this.extendedSelectionAnchor.IsValid) {
        this.extendedSelectionAnchor = this.focusedItem;
      }

      CompoundIndex minItem = Comparable.Min(this.focusedItem, this.extendedSelectionAnchor);
      CompoundIndex maxItem = Comparable.Max(this.focusedItem, this.extendedSelectionAnchor);

      Group startGroup = this.groups[minItem.GroupIndex];
      Group endGroup = this.groups[maxItem.GroupIndex];

      if (startGroup == endGroup) {
        startGroup.SelectRange(minItem.ItemIndex, maxItem.ItemIndex);
        return;
      }

      startGroup.SelectRange(minItem.ItemIndex, int.MaxValue);

      for (int i = minItem.GroupIndex + 1; i < maxItem.GroupIndex; ++i) {
        this.groups[i].SelectRange(0, int.MaxValue);
      }

      endGroup.SelectRange(0, maxItem.ItemIndex);
    }

    /// <summary>
    /// Rounds up: 10 items at 4 per row give 3 rows, and 0 items give 0.
    /// </summary>
    private static int GetRowCount(int groupSize, int itemsPerRow) {
      Trace.Assert(groupSize >= 0, "groupsize must be >= 0");
      Trace.Assert(itemsPerRow > 0, "itemsPerRow must be > 0");

      return (groupSize + itemsPerRow - 1) / itemsPerRow;
    }

    private static int GetLastRowIndex(int groupSize, int itemsPerRow) {
      Trace.Assert(groupSize >= 0, "groupsize must be >= 0");
      Trace.Assert(itemsPerRow > 0, "itemsPerRow must be > 0");

      return GetRowCount(groupSize, itemsPerRow) - 1;
    }

    private static int GetItemIndex(int rowIndex, int columnIndex, int itemsPerRow) {
      Trace.Assert(rowIndex >= 0, "rowIndex must be >= 0");
      Trace.Assert(columnIndex >= 0, "columnIndex must be >= 0");
      Trace.Assert(itemsPerRow > 0, "itemsPerRow must be > 0");

      return rowIndex * itemsPerRow + columnIndex;
    }

    private static int GetRowIndex(int itemIndex, int itemsPerRow) {
      Trace.Assert(itemIndex >= 0, "itemIndex must be >= 0");
      Trace.Assert(itemsPerRow > 0, "itemsPerRow must be > 0");

      return itemIndex / itemsPerRow;
    }

    private static int GetColumnIndex(int itemIndex, int itemsPerRow) {
      Trace.Assert(itemIndex >= 0, "itemIndex must be >= 0");
      Trace.Assert(itemsPerRow > 0, "itemsPerRow must be > 0");

      return itemIndex % itemsPerRow;
    }

    private void OnPropertyChanged(string propertyName) {
      PropertyChangedEventHandler handler = this.PropertyChanged;
      if (handler != null) {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #region INotifyPropertyChanged implementation

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion

    #region Explicit implementation of IGroupingCollectionView

    /// <summary>
    /// Passes the DispatcherObject members through the interface, so callers can check the thread
    /// without the concrete type.
    /// </summary>
    Dispatcher IGroupingCollectionView.Dispatcher {
      get { return this.Dispatcher; }
    }

    bool IGroupingCollectionView.CheckAccess() {
      return this.CheckAccess();
    }

    void IGroupingCollectionView.VerifyAccess() {
      this.VerifyAccess();
    }

    #endregion
  }
}
