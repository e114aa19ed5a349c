/*
 * Lays out grouped list items on a virtualizing panel. Each non-empty group of the owner's
 * collection view becomes a block of fixed-size item cells wrapped into rows, with an optional
 * side header, and only the groups and items that reach the viewport get containers.
 * MeasureOverride does the work: it computes cells per row and the extent, restores the scroll
 * offset from the remembered top position or the zoom anchor, then walks the groups to place
 * reused GroupItem, HeaderItem and ListBoxItem children; ArrangeOverride only puts them at their
 * stored Canvas coordinates. Positions are kept as group-plus-item indices (top, last top, focus,
 * selection anchor), and the collection-change handlers shift them so the view stays on the same
 * items. Keyboard navigation moves focusPosition, and DidNavigationFinished turns it into a flat
 * index, selects the item and scrolls to it; mouse, Space and rubber-band selection go through
 * SelectItem and UpdateSelection.
 */
namespace Elnolin.Sdk.List
{
	using Ellemex.Library.Extensions;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Input;
	using Elnolin.Sdk.GroupingList;

	public class VirtualizingGroupingItemsPanel : VirtualizingListBoxItemsPanel
	{
		/// <summary>
		/// Attached and inherited, so a value set on an ancestor reaches this panel. Left and Right
		/// inset the item rows, Top and Bottom pad every group block, and Left is also the width
		/// given to each group header.
		/// </summary>
		public static readonly DependencyProperty ItemsMarginProperty =
			DependencyProperty.RegisterAttached(nameof(ItemsMargin), typeof(Thickness), typeof(VirtualizingGroupingItemsPanel),
			new FrameworkPropertyMetadata(new Thickness(0, 0, 0, 0),
				FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>
		/// Lower bound for the item area of a group: every height formula takes
		/// Math.Max(MinItemsHeight, rows * item height) before the margins are added.
		/// </summary>
		public static readonly DependencyProperty MinItemsHeightProperty =
			DependencyProperty.Register(nameof(MinItemsHeight), typeof(double), typeof(VirtualizingGroupingItemsPanel),
				new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>
		/// Registered with plain metadata and no measure or arrange flags, so changing it does not
		/// by itself trigger a re-measure. It is the amount taken off the group whose name equals
		/// SkipHeaderHeightWithGroupName.
		/// </summary>
		public static readonly DependencyProperty GroupTopHeaderHeightProperty =
			DependencyProperty.Register("GroupTopHeaderHeight", typeof(double), typeof(VirtualizingGroupingItemsPanel),
			new UIPropertyMetadata(0.0));

		/// <summary>
		/// Compared against group.Name.ToString(). An empty string turns the header-height skip off
		/// in every method that checks it.
		/// </summary>
		public static readonly DependencyProperty SkipHeaderHeightWithGroupNameProperty =
			DependencyProperty.Register("SkipHeaderHeightWithGroupName", typeof(string), typeof(VirtualizingGroupingItemsPanel),
			new UIPropertyMetadata(string.Empty));

		/// <summary>
		/// Weak reference to the group that held the first rendered item in the last measure.
		/// ReceiveWeakEvent compares its Items by identity to route that group's item changes to
		/// OnTopGroupItemsCollectionChanged, and a group Reset looks it up again to restore the
		/// top.
		/// </summary>
		private WeakReference topGroup;
		/// <summary>
		/// Number of item cells per row. MeasureOverride and UpdateSelection recalculate it from
		/// the width and keep it at 1 or more, so every row formula can divide by it.
		/// </summary>
		private int _itemsPreRow = 1;
		/// <summary>
		/// Group and item index of the first rendered item that the next measure should restore.
		/// The change handlers shift it, and MeasureOverride scrolls to it whenever it differs from
		/// _topPosition.
		/// </summary>
		private CompoundIndex _lastTopPosition = CompoundIndex.Zero;
		/// <summary>
		/// MeasureOverride sets this to Undefined at the start of each pass, and the first group
		/// that renders fills it in, so after the pass it holds the real top.
		/// IndexFromGeneratorPosition reads it.
		/// </summary>
		private CompoundIndex _topPosition = CompoundIndex.Zero;
		/// <summary>
		/// Keyboard focus as a group and item index. The MoveFocus methods change only this value;
		/// DidNavigationFinished and the measure pass apply it to selection and to containers.
		/// </summary>
		private CompoundIndex focusPosition = CompoundIndex.Zero;
		/// <summary>
		/// Number of item containers placed in the last measure.
		/// </summary>
		private int _visibleItemsCount;
		/// <summary>
		/// Fixed end of a Shift range selection. The object kept alongside it lets a Reset find the
		/// anchor's new index.
		/// </summary>
		private CompoundIndex extendedSelectionAnchor = CompoundIndex.Undefined;
		private object extendedSelectionAnchorObject;
		/// <summary>
		/// Data item near the top of the viewport. Each measure clears it and computes it again,
		/// and the Reset handlers use it to find the top position.
		/// </summary>
		private object topObject;
		private object focusObject;
		/// <summary>
		/// Pixel offset of the first rendered row from the viewport top. It is subtracted when the
		/// scroll position is restored, so that row lands at the same screen position.
		/// </summary>
		private double topDeltaOffset;

		/// <summary>
		/// Items collections of all current groups, each with a weak CollectionChanged listener.
		/// The HashSet keeps a collection from being registered twice.
		/// </summary>
		private HashSet<ReadOnlyObservableCollection<object>> groupItemsList = new HashSet<ReadOnlyObservableCollection<object>>();

		/// <summary>Вставка, куда зумим</summary>
		private CompoundIndex zoomingIndex = CompoundIndex.Undefined;

		/// <summary>
		/// Size returned by base.MeasureOverride in the last measure. The zoom, paging and
		/// GetGroupPanelVisibleSize code reads it outside the measure pass.
		/// </summary>
		private Size AvailableSize;

		public VirtualizingGroupingItemsPanel()
		{
		}

		/// <summary>Sets the items margin.</summary>
		/// <param name="obj">The obj.</param>
		/// <param name="value">The value.</param>
		/// <exception cref="ArgumentNullException">obj</exception>
		public static void SetItemsMargin(DependencyObject obj, Thickness value)
		{
			if (obj == null)
				throw new ArgumentNullException(nameof(obj));
			obj.SetValue(ItemsMarginProperty, value);
		}

		/// <summary>Gets the items margin.</summary>
		/// <param name="obj">The obj.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">obj</exception>
		public static Thickness GetItemsMargin(DependencyObject obj)
		{
			if (obj == null)
				throw new ArgumentNullException(nameof(obj));
			return (Thickness)obj.GetValue(ItemsMarginProperty);
		}

		/// <summary>Gets the items margin.</summary>
		private Thickness ItemsMargin
		{
			get { return GetItemsMargin(this); }
		}

		/// <summary>По умолчанию высота пустого элемен группы будет равна нулю, что бы принулительно увеличить площадь пустой группы добавим это свойство.</summary>
		public double MinItemsHeight
		{
			get { return (double)GetValue(MinItemsHeightProperty); }
			set { SetValue(MinItemsHeightProperty, value); }
		}

		public double GroupTopHeaderHeight
		{
			get { return (double)GetValue(GroupTopHeaderHeightProperty); }
			set { SetValue(GroupTopHeaderHeightProperty, value); }
		}

		public string SkipHeaderHeightWithGroupName
		{
			get { return (string)GetValue(SkipHeaderHeightWithGroupNameProperty); }
			set { SetValue(SkipHeaderHeightWithGroupNameProperty, value); }
		}

		/// <summary>
		/// Gets a collection used to generate the content of the panel.
		/// </summary>
		public override IList Items
		{
			get
			{
				// Flattens the groups into one list in group order, so flat indices used by the
				// base class count items across all groups. A new list is built on every read.
				if (ItemsOwner == null || ItemsOwner.Items.Groups == null)
					return new List<object>();
				return ItemsOwner.Items.Groups.OfType<CollectionViewGroup>().SelectMany(group => group.Items).ToList();
			}
		}

		protected override void OnUnloaded()
		{
			// Detaches the item handlers and leaves only the focus proxy before the base cleanup
			// runs.
			StopItemsRendering();
			AddTopGroupItemsCollectionChangedListener(null);
			base.OnUnloaded();
		}

		/// <summary>
		/// Finds an item by searching every group linearly with IndexOf. The group index counts
		/// every CollectionViewGroup, empty ones included. Returns Undefined for null, for a view
		/// without groups, or when no group holds the item.
		/// </summary>
		private CompoundIndex GetObjectIndex(object item)
		{
			if (item == null)
				return CompoundIndex.Undefined;
			var groups = ItemsOwner.Items.Groups;
			if (groups == null)
				return CompoundIndex.Undefined;

			var groupIndex = 0;
			foreach (CollectionViewGroup group in groups.OfType<CollectionViewGroup>())
			{
				var itemIndex = group.Items.IndexOf(item);
				if (itemIndex >= 0)
					return new CompoundIndex(groupIndex, itemIndex);
				groupIndex++;
			}

			return CompoundIndex.Undefined;
		}

		protected override void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException(nameof(e));
			base.OnItemsCollectionChanged(sender, e);
			switch (e.Action)
			{
				// On Reset the selection is filtered down to items still present, and the top and
				// anchor positions are looked up again by their stored objects.
				case NotifyCollectionChangedAction.Reset:
					if (ItemsOwner != null)
						ItemsOwner.ResetSelectionInternal(ItemsOwner.Items);

					// The assignment inside the condition keeps the found index. When the top
					// object is gone, both positions go to Zero, so the next measure shows the
					// start of the list.
					if ((_lastTopPosition = GetObjectIndex(topObject)) == CompoundIndex.Undefined)
					{
						topObject = null;
						AddTopGroupItemsCollectionChangedListener(null);
						_topPosition = CompoundIndex.Zero;
						_lastTopPosition = CompoundIndex.Zero;
					}
					else
					{
						// The sender is taken as the ItemCollection, and the group that now holds
						// the top object becomes the top group.
						var collection = sender as ItemCollection;
						AddTopGroupItemsCollectionChangedListener(collection.Groups[_lastTopPosition.GroupIndex] as CollectionViewGroup);
					}

					if ((extendedSelectionAnchor = GetObjectIndex(extendedSelectionAnchorObject)) == CompoundIndex.Undefined)
						extendedSelectionAnchorObject = null;
					break;
				// Removed items are dropped from the selection so it never holds items that are no
				// longer in the view.
				case NotifyCollectionChangedAction.Remove:
					if (ItemsOwner != null)
						ItemsOwner.RemoveSelectedItems(e.OldItems);
					break;
			}
		}

		/// <summary>
		/// Replaces the whole set of watched group collections: every old listener is removed
		/// before the new groups are registered. The selection is then trimmed to items in the new
		/// groups, or cleared when there are no groups.
		/// </summary>
		protected override void OnGroupsChanged(IList<object> oldGroups, IList<object> newGroups)
		{
			foreach (var group in groupItemsList)
			{
				CollectionChangedEventManager.RemoveListener(group, this);
			}
			groupItemsList.Clear();

			if (newGroups != null)
			{
				foreach (CollectionViewGroup group in newGroups.OfType<CollectionViewGroup>())
				{
					groupItemsList.Add(group.Items);
					CollectionChangedEventManager.AddListener(group.Items, this);
				}

				if (ItemsOwner != null)
					ItemsOwner.ResetSelectionInternal(groupItemsList.SelectMany(group => group));
			}
			else if (ItemsOwner != null)
				ItemsOwner.ClearSelection();
		}

		/// <summary>
		/// Keeps groupItemsList in step with the group list and shifts _lastTopPosition.GroupIndex
		/// so the remembered top still points at the same group.
		/// </summary>
		protected override void OnGroupCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException(nameof(e));

			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (CollectionViewGroup newGroup in e.NewItems.OfType<CollectionViewGroup>())
					{
						var groupItems = newGroup.Items;
						if (!groupItemsList.Contains(groupItems))
						{
							groupItemsList.Add(groupItems);
							CollectionChangedEventManager.AddListener(groupItems, this);
						}
					}
					// Groups inserted at or before the top group push it down. For example, top
					// group 3 with two groups added at index 1 becomes 5.
					if (e.NewStartingIndex <= _lastTopPosition.GroupIndex)
						_lastTopPosition.GroupIndex += e.NewItems.Count;
					break;
				case NotifyCollectionChangedAction.Remove:
					// Items of a removed group are unselected so the selection does not keep items
					// that no longer show.
					foreach (CollectionViewGroup oldGroup in e.OldItems.OfType<CollectionViewGroup>())
					{
						var groupItems = oldGroup.Items;
						if (groupItemsList.Contains(groupItems))
						{
							groupItemsList.Remove(groupItems);
							CollectionChangedEventManager.RemoveListener(groupItems, this);

							if (ItemsOwner != null)
							{
								foreach (object item in groupItems)
								{
									ItemsOwner.UnselectItemInternal(item);
								}
							}
						}
					}
					_lastTopPosition.GroupIndex = CalcCurrentPos(sender, _lastTopPosition.GroupIndex, e.OldStartingIndex, e.OldItems);
					break;
				case NotifyCollectionChangedAction.Replace:
					// Only in-place replacements are accepted. When at least as many groups come
					// in as go out, the top index shifts by the difference; otherwise it is
					// recomputed as a removal followed by an insertion.
					if (e.OldStartingIndex != e.NewStartingIndex)
						throw new InvalidOperationException("OldStartingIndex should be equals to NewStartingIndex!!!!!");

					if (e.OldStartingIndex <= _lastTopPosition.GroupIndex)
					{
						if (e.NewItems.Count >= e.OldItems.Count)
						{
							_lastTopPosition.GroupIndex += e.NewItems.Count - e.OldItems.Count;
						}
						else
						{
							_lastTopPosition.GroupIndex = CalcCurrentPos(sender, _lastTopPosition.GroupIndex, e.OldStartingIndex, e.OldItems);
							if (e.NewStartingIndex <= _lastTopPosition.GroupIndex)
								_lastTopPosition.GroupIndex += e.NewItems.Count;
						}
					}
					break;
				case NotifyCollectionChangedAction.Reset:
					// Rebuilds the listeners from scratch from the sender's groups. The top
					// position is then restored from the surviving top group and topObject, or set
					// to Zero when that group is gone.
					var collection = sender as IList;
					if (collection == null)
						return;

					foreach (var groupItems in groupItemsList)
					{
						CollectionChangedEventManager.RemoveListener(groupItems, this);
					}
					groupItemsList.Clear();

					foreach (CollectionViewGroup group in collection.OfType<CollectionViewGroup>())
					{
						groupItemsList.Add(group.Items);
						CollectionChangedEventManager.AddListener(group.Items, this);
					}

					if (topGroup != null && topGroup.IsAlive)
					{
						if (collection != null)
						{
							var index = collection.IndexOf(topGroup.Target);
							if (index >= 0)
							{
								var group = collection[index] as CollectionViewGroup;
								// _topPosition is set to Zero so it differs from the restored
								// _lastTopPosition, unless that is also Zero, and the next measure
								// scrolls to it.
								_topPosition = CompoundIndex.Zero;
								_lastTopPosition.GroupIndex = index;
								if (group.ItemCount > 0)
									_lastTopPosition.ItemIndex = Math.Max(0, group.Items.IndexOf(topObject));
								else
									_lastTopPosition.ItemIndex = Math.Min(Math.Max(0, _lastTopPosition.ItemIndex), group.ItemCount - 1);

								// Returning here skips the reset to Zero below.
								return;
							}
						}

						AddTopGroupItemsCollectionChangedListener(null);
						topGroup = null;
					}
					_lastTopPosition = CompoundIndex.Zero;
					break;
				case NotifyCollectionChangedAction.Move:
					_lastTopPosition.GroupIndex = CalcCurrentPos(sender, _lastTopPosition.GroupIndex, e.OldStartingIndex, e.OldItems);
					if (e.NewStartingIndex <= _lastTopPosition.GroupIndex)
						_lastTopPosition.GroupIndex += e.NewItems.Count;
					break;
			}
		}

		private void OnGroupItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException(nameof(e));
		}

		/// <summary>
		/// Works like the group-level handler, but only for the items of the top group. It shifts
		/// _lastTopPosition.ItemIndex so the same item stays at the top after inserts, removals,
		/// replacements, moves and resets.
		/// </summary>
		private void OnTopGroupItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException(nameof(e));

			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// For example, with top item 10, adding three items at index 4 makes the top
					// item 13.
					if (e.NewStartingIndex <= _lastTopPosition.ItemIndex)
						_lastTopPosition.ItemIndex += e.NewItems.Count;
					break;
				case NotifyCollectionChangedAction.Remove:
					_lastTopPosition.ItemIndex = CalcCurrentPos(sender, _lastTopPosition.ItemIndex, e.OldStartingIndex, e.OldItems);
					break;
				case NotifyCollectionChangedAction.Replace:
					if (e.OldStartingIndex != e.NewStartingIndex)
						throw new InvalidOperationException("OldStartingIndex should be equals to NewStartingIndex!!!!!");
					if (e.OldStartingIndex <= _lastTopPosition.ItemIndex)
					{
						if (e.NewItems.Count >= e.OldItems.Count)
							_lastTopPosition.ItemIndex += e.NewItems.Count - e.OldItems.Count;
						else
						{
							_lastTopPosition.ItemIndex = CalcCurrentPos(sender, _lastTopPosition.ItemIndex, e.OldStartingIndex, e.OldItems);
							if (e.NewStartingIndex <= _lastTopPosition.ItemIndex)
								_lastTopPosition.ItemIndex += e.NewItems.Count;
						}
					}
					break;
				case NotifyCollectionChangedAction.Reset:
					// The top item is found again by object. A missing object gives -1, and so
					// does a sender that is not an IList; MeasureOverride clamps -1 to 0.
					var collection = sender as IList;
					if (collection != null)
					{
						// Группу могли удалить
						_lastTopPosition.ItemIndex = collection.IndexOf(topObject);
					}
					else
					{
						_lastTopPosition.ItemIndex = -1;
					}
					break;
				case NotifyCollectionChangedAction.Move:
					_lastTopPosition.ItemIndex = CalcCurrentPos(sender, _lastTopPosition.ItemIndex, e.OldStartingIndex, e.OldItems);
					if (e.NewStartingIndex <= _lastTopPosition.ItemIndex)
						_lastTopPosition.ItemIndex += e.NewItems.Count;
					break;
			}
		}

		/// <summary>
		/// Only records the group as topGroup. It returns early when the same live group is already
		/// held, and a null argument leaves topGroup unchanged. Item changes reach
		/// OnTopGroupItemsCollectionChanged through ReceiveWeakEvent, which already listens to
		/// every group's items.
		/// </summary>
		private void AddTopGroupItemsCollectionChangedListener(CollectionViewGroup group)
		{
			if (topGroup != null && topGroup.IsAlive && topGroup.Target == group)
				return;

			if (group != null)
				topGroup = new WeakReference(group);
		}

		/// <summary>
		/// Recomputes the scroll extent from a given cell size without touching any children. Width
		/// is the margins plus one full row of cells; height adds, for each non-empty group, both
		/// margins plus the larger of MinItemsHeight and rows times cell height. For example, 7
		/// items at 3 per row give (7+2)/3 = 3 rows. It uses the _itemsPreRow from the last measure
		/// and invalidates scroll info only when the extent changed.
		/// </summary>
		protected override Size UpdateExtentSize(Size size)
		{
			var extentSize = new Size();
			var groups = ItemsOwner.Items.Groups;
			if (groups?.Count > 0)
			{
				extentSize.Width = ItemsMargin.Left + ItemsMargin.Right + _itemsPreRow * size.Width;
				foreach (var group in groups.OfType<CollectionViewGroup>().Where(group => group.Items.Count > 0))
				{
					extentSize.Height += ItemsMargin.Top + ItemsMargin.Bottom;
					extentSize.Height += Math.Max(MinItemsHeight, (group.Items.Count() + (_itemsPreRow - 1)) / _itemsPreRow * size.Height);
				}
			}

			if (extentSize.Width != ExtentWidth ||
				extentSize.Height != ExtentHeight)
			{
				ExtentWidth = extentSize.Width;
				ExtentHeight = extentSize.Height;
				InvalidateScrollInfo();
			}

			return extentSize;
		}

		/// <summary>
		/// Unhooks the handlers from bound item containers and removes every child, then adds the
		/// focus proxy back so keyboard focus still has a target inside the panel.
		/// </summary>
		private void StopItemsRendering()
		{
			foreach (var listItem in InternalChildren.OfType<ListBoxItem>().Where(item => item.DataContext != null))
			{
				listItem.MouseDown -= listItem_MouseDown;
				listItem.KeyDown -= listItem_KeyDown;
				listItem.GotFocus -= listItem_GotFocus;
				listItem.DataContext = null;
			}
			InternalChildren.Clear();
			InternalChildren.Add(FocusProxy);
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1809:AvoidExcessiveLocals")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		protected override Size MeasureOverride(Size availableSize)
		{
			var extentSize = new Size();

			// The size returned by base.MeasureOverride replaces the available size for everything
			// below, and is kept in AvailableSize for the zoom and paging code.
			availableSize = base.MeasureOverride(availableSize);

			AvailableSize = availableSize;

			if (ItemsOwner == null || ItemsOwner.Items == null)
				return extentSize;

			var groups = ItemsOwner.Items.Groups;
			int groupCount = groups == null ? 0 : groups.Count;
			var itemSize = ItemSize;
			var margin = ItemsMargin;

			// Cells are narrowed to fit inside the horizontal margins so at least one column fits.
			if (itemSize.Width > availableSize.Width - (margin.Left + margin.Right))
				itemSize.Width = availableSize.Width - (margin.Left + margin.Right);

			if (groupCount > 0)
			{
				// Cells per row, for example width 500, margins 10+10 and cell width 120:
				// floor(480/120) = 4.
				_itemsPreRow = Math.Max(1, (int)Math.Floor((availableSize.Width - (margin.Left + margin.Right)) / itemSize.Width));
				extentSize.Width = margin.Left + margin.Right + _itemsPreRow * itemSize.Width;

				if (groups != null)
					foreach (var group in groups.OfType<CollectionViewGroup>().Where(group => group != null && group.Items != null && group.Items.Count > 0))
					{
						extentSize.Height += ItemsMargin.Top + ItemsMargin.Bottom;
						// Integer division rounds the row count up: 9 items at 4 per row give
						// (9+3)/4 = 3 rows.
						extentSize.Height += Math.Max(MinItemsHeight, (group.Items.Count() + (_itemsPreRow - 1)) / _itemsPreRow * itemSize.Height);
					}
			}

			var updateViewExtent = false;
			if (extentSize.Width != ExtentWidth ||
				extentSize.Height != ExtentHeight)
			{
				updateViewExtent = true;
				ExtentWidth = extentSize.Width;
				ExtentHeight = extentSize.Height;
				InvalidateScrollInfo();
			}

			// The viewport is the smaller of content and available space, so short content gets a
			// viewport only as tall as the content.
			var width = Math.Min(ExtentWidth, availableSize.Width);
			var height = Math.Min(ExtentHeight, availableSize.Height);

			if (width != ViewportWidth || height != ViewportHeight)
			{
				// need re-measure panel before execute scroll animation
				BeginInvalidateScroll();

				ViewportWidth = width;
				ViewportHeight = height;
				InvalidateScrollInfo();
			}

			var proposedPos = 0.0;

			// While zooming, the offset is set so the zoom anchor's row sits at the viewport top.
			// That offset is the margins and heights of all groups before the anchor group, plus
			// the anchor group's top margin, plus the anchor item's row.
			if (zoomingIndex != CompoundIndex.Undefined)
			{
				// Только вертикальная прокрутка для зуммирования
				// Сохраняем горизонтальное полонение при зуммирования
				proposedPos = VerticalOffset;
				double zoomingPos = 0;
				if (groups != null)
					foreach (var group in groups.OfType<CollectionViewGroup>().Take(zoomingIndex.GroupIndex))
					{
						zoomingPos += ItemsMargin.Top + ItemsMargin.Bottom;
						zoomingPos += Math.Max(MinItemsHeight, (group.Items.Count() + (_itemsPreRow - 1)) / _itemsPreRow * itemSize.Height);
					}
				if (zoomingIndex.GroupIndex < groupCount)
				{
					zoomingPos += ItemsMargin.Top;
					// The anchor item index is clamped to the range 0..ItemCount before it is
					// turned into a row.
					zoomingPos += (Math.Min((groups[zoomingIndex.GroupIndex] as CollectionViewGroup).ItemCount, Math.Max(0, zoomingIndex.ItemIndex)) / _itemsPreRow) * itemSize.Height;
				}
				SetVerticalOffset(zoomingPos);
				if (updateViewExtent)
					SetHorizontalOffset(HorizontalOffset);
			}
			else if (_topPosition != _lastTopPosition && groupCount > 0)
			{
				// Restores the remembered top. The group index is clamped to the existing groups
				// and the item index to that group's items. The offset is the sum of the preceding
				// non-empty groups plus the top row, minus topDeltaOffset so the row keeps its
				// screen position. Scroll animation is switched off for the jump and then
				// restored.
				var topGroupIndex = Math.Max(0, Math.Min(_lastTopPosition.GroupIndex, groupCount - 1));
				var topItemIndex = -1;
				if (groups != null && topGroupIndex >= 0)
					topItemIndex = Math.Max(0, Math.Min(_lastTopPosition.ItemIndex,
						(groups[topGroupIndex] as CollectionViewGroup).ItemCount - 1));

				var useScrollAnimation = UseScrollAnimation;
				UseScrollAnimation = false;

				for (var i = 0; i < topGroupIndex; i++)
				{
					if (groups[i] is CollectionViewGroup group && group.ItemCount > 0)
					{
						var itemsRow = (group.ItemCount + _itemsPreRow - 1) / _itemsPreRow;
						proposedPos += ItemsMargin.Top + ItemsMargin.Bottom + Math.Max(MinItemsHeight, itemsRow * itemSize.Height);
					}
				}

				// For example, top item 10 at 4 per row is row 2, which puts it two cell heights
				// below the group's top margin.
				var topRow = topItemIndex / _itemsPreRow;
				proposedPos += ItemsMargin.Top + topRow * itemSize.Height;

				SetVerticalOffset(proposedPos + -topDeltaOffset);
				UseScrollAnimation = useScrollAnimation;
			}
			// This pass consumes both values; the loops below set them again from what actually
			// renders.
			topDeltaOffset = 0;
			topObject = null;

			// With no groups, every position resets and all containers are dropped.
			// IsKeyboardFocusWithin is read before the children are removed, because removing a
			// focused container changes it; focus then goes to the proxy.
			if (groupCount == 0)
			{
				if (topGroup != null && topGroup.IsAlive)
				{
					topGroup = null;
				}
				_topPosition = CompoundIndex.Zero;
				_lastTopPosition = _topPosition;
				focusPosition = _topPosition;
				_visibleItemsCount = 0;
				ItemsOwner.FocusedItemIndex = 0;
				extendedSelectionAnchorObject = null;
				focusObject = null;

				var keyboardFocusWithin = IsKeyboardFocusWithin;

				StopItemsRendering();

				if (keyboardFocusWithin && FocusProxy != null)
					FocusProxy.Focus();

				SetScrollBarVisibility(availableSize.Height);
				return new Size();
			}
			else
			{
				// Undefined marks that no group has rendered yet; the first group that renders
				// fills it in.
				_topPosition = CompoundIndex.Undefined;
			}

			// Every current child starts as unused. The rendering loop takes containers from these
			// lists, and whatever is left at the end is collapsed and unbound.
			var unusedChildren = InternalChildren.OfType<GroupItem>().ToList();
			var unusedItems = InternalChildren.OfType<ListBoxItem>().ToList();
			var unusedHeaders = InternalChildren.OfType<HeaderItem>().ToList();

			var y = 0.0;
			var childVerticalOffset = VerticalOffset;

			// find first visible item
			if (groups != null)
			{
				// First pass, against the target VerticalOffset. It skips whole non-empty groups
				// that end above the offset and takes topObject from the row at the offset, so the
				// Reset handlers have an object to find later.
				using (var groupsEnumerator = groups.OfType<CollectionViewGroup>().Where(group => group != null && group.Items != null && group.Items.Count > 0).GetEnumerator())
				{
					var exist = false;
					while (y <= childVerticalOffset)
					{
						if (!(exist = groupsEnumerator.MoveNext()))
							break;

						var itemsRow = (groupsEnumerator.Current.Items.Count() + _itemsPreRow - 1) / _itemsPreRow;

						var itemHeight = Math.Max(MinItemsHeight, itemsRow * itemSize.Height);
						itemHeight = itemHeight + ItemsMargin.Top + ItemsMargin.Bottom;

						if (y + itemHeight >= childVerticalOffset)
							break;
						y += itemHeight;
					}

					var topRow = 0;

					if (y + ItemsMargin.Top < childVerticalOffset)
					{
						var proposedPixelTop = childVerticalOffset - y;
						// Turns the pixel depth into an item index. For example, offset 250 into a
						// group with a 10px top margin and 60px rows gives floor(240/60) = 4 rows,
						// which is item 4 * _itemsPreRow.
						topRow = (int)Math.Floor((proposedPixelTop - ItemsMargin.Top) / (itemSize.Height + 0.0)) * _itemsPreRow;
					}

					// Устанавливаем ключ к данным
					if (exist)
					{
						var topItems = groupsEnumerator.Current.Items;
						if (topRow < topItems.Count())
							topObject = topItems[topRow];
						else
							topObject = topItems.FirstOrDefault();
					}
					else
					{
						topObject = null;
					}
				}
			}

			DependencyObject focusContainer = null;
			// The container that holds keyboard focus is remembered so the focus step below does
			// not focus it again.
			if (IsKeyboardFocusWithin)
			{
				var focusedElement = Keyboard.FocusedElement as DependencyObject;
				if (focusedElement == FocusProxy)
					focusContainer = focusedElement;
				else
					focusContainer = (Keyboard.FocusedElement as DependencyObject).TryFindAncestor<ListBoxItem>();
			}

			_visibleItemsCount = 0;

			y = 0;
			// The second pass uses the animated offset, so containers follow a running scroll
			// animation; the first pass used the final offset.
			childVerticalOffset = AnimatedVerticalOffset;
			if (groups != null)
			{
				using (var groupsEnumerator = groups.OfType<CollectionViewGroup>().Where(group => group != null && group.Items != null && group.Items.Count > 0).GetEnumerator())
				{
					// Counts only the non-empty groups the filtered enumerator yields. This count
					// is stored as _topPosition.GroupIndex and compared with
					// focusPosition.GroupIndex.
					var visibleGroupIndex = 0;
					var exist = false;
					while (y <= childVerticalOffset)
					{
						if (!(exist = groupsEnumerator.MoveNext()))
							break;

						var itemsRow = (groupsEnumerator.Current.Items.Count() + _itemsPreRow - 1) / _itemsPreRow;

						var itemHeight = Math.Max(MinItemsHeight, itemsRow * itemSize.Height);
						itemHeight = itemHeight + ItemsMargin.Top + ItemsMargin.Bottom;

						if (y + itemHeight >= childVerticalOffset)
							break;
						y += itemHeight;
						++visibleGroupIndex;
					}

					// Renders group after group until the running top passes the bottom of the
					// viewport.
					while (y < childVerticalOffset + height && exist)
					{
						var group = groupsEnumerator.Current;
						var groupExtent = CalcGroupSize(group, itemSize, availableSize.Width);

						var groupItemsCount = group.Items == null ? 0 : group.Items.Count();

						// For the group named by SkipHeaderHeightWithGroupName, the items and
						// header are drawn GroupTopHeaderHeight higher, and the first visible row
						// is computed with that shift.
						var skipPixelHeight = 0.0d;
						if (!string.IsNullOrEmpty(SkipHeaderHeightWithGroupName))
						{
							var groupName = group.Name == null ? string.Empty : group.Name.ToString();
							if (!string.IsNullOrEmpty(groupName) && groupName == SkipHeaderHeightWithGroupName)
							{
								skipPixelHeight = GroupTopHeaderHeight;
							}
						}

						var groupTopRow = 0;

						if (y + ItemsMargin.Top - skipPixelHeight < childVerticalOffset)
						{
							var proposedPixelTop = childVerticalOffset - y;
							groupTopRow = (int)Math.Floor((proposedPixelTop - ItemsMargin.Top + skipPixelHeight) / (itemSize.Height + 0.0)) * _itemsPreRow;
						}

						// Render group
						var groupItem = unusedChildren.Recycle(group) ??
							unusedChildren.Recycle(null);
						// A new GroupItem is created only when no unused one was found. Z-index -2
						// keeps group backgrounds below headers (-1) and items (the default 0).
						if (groupItem == null)
						{
							groupItem = new GroupItem()
							{
								Style = ItemsOwner.GroupStyle
							};
							groupItem.SetValue(Canvas.LeftProperty, 0.0);
							Panel.SetZIndex(groupItem, -2);
							InternalChildren.Add(groupItem);
						}

						groupItem.Visibility = Visibility.Visible;
						groupItem.DataContext = group;
						groupItem.SetValue(Canvas.TopProperty, y - childVerticalOffset);
						groupItem.Width = groupExtent.Width;
						groupItem.Height = groupExtent.Height;
						// Alternation follows the visible group count, so a group and all its
						// items share one alternation index.
						if (ItemsOwner.AlternationCount > 0)
							ListBox.SetAlternationIndex(groupItem, visibleGroupIndex % ItemsOwner.AlternationCount);
						groupItem.Measure(groupExtent);

						if (ItemsOwner.GroupHeaderItemTemplate != null)
						{
							// The header's top follows the group's first visible row, so it stays
							// at the viewport top while the group scrolls. When too little of the
							// group remains, it is pinned so that it ends with the group. Its
							// height is whatever part of the group lies below its top.
							var headerItemX = y + ItemsMargin.Top - skipPixelHeight + groupTopRow / _itemsPreRow * itemSize.Height;

							if (headerItemX + MinItemsHeight + ItemsMargin.Top - skipPixelHeight + ItemsMargin.Bottom >= y + groupExtent.Height)
							{
								headerItemX = (y + groupExtent.Height) -
									(MinItemsHeight + ItemsMargin.Top - skipPixelHeight + ItemsMargin.Bottom);
							}

							var childHeaderItem = unusedHeaders.Recycle(group) ??
								unusedHeaders.Recycle(null);
							if (childHeaderItem == null)
							{
								childHeaderItem = new HeaderItem()
								{
									Content = ItemsOwner.GroupHeaderItemTemplate == null ? null : ItemsOwner.GroupHeaderItemTemplate.LoadContent()
								};
								childHeaderItem.SetValue(Canvas.LeftProperty, 0.0);
								Panel.SetZIndex(childHeaderItem, -1);
								InternalChildren.Add(childHeaderItem);
							}

							childHeaderItem.Visibility = Visibility.Visible;
							childHeaderItem.DataContext = group;
							childHeaderItem.SetValue(Canvas.TopProperty, headerItemX - childVerticalOffset);
							childHeaderItem.Width = ItemsMargin.Left;
							childHeaderItem.Height = y + groupExtent.Height - headerItemX;
							if (ItemsOwner.AlternationCount > 0)
								ListBox.SetAlternationIndex(childHeaderItem, visibleGroupIndex % ItemsOwner.AlternationCount);
							childHeaderItem.Measure(new Size(ItemsMargin.Left, y + groupExtent.Height - headerItemX));
						}

						// issue: ELNOLIN-14304
						if (groupTopRow < groupItemsCount)
						{
							// Calculate top item offset
							var childItemY = y + ItemsMargin.Top - skipPixelHeight + groupTopRow / _itemsPreRow * itemSize.Height - childVerticalOffset;
							// Calculate left item offset
							var childItemX = ItemsMargin.Left - AnimatedHorizontalOffset;

							using (var iterator = group.Items.Skip(groupTopRow).GetEnumerator())
							{
								// The first group that renders fixes _topPosition and
								// topDeltaOffset; the offset is negative when the row starts above
								// the viewport.
								if (!_topPosition.IsValid)
								{
									AddTopGroupItemsCollectionChangedListener(group);
									topDeltaOffset = childItemY;
									_topPosition.GroupIndex = visibleGroupIndex;
									_topPosition.ItemIndex = groupTopRow;
								}

								// Places items left to right and wraps rows until they pass the
								// viewport height. childItemY is already relative to the viewport.
								while (childItemY < height && iterator.MoveNext())
								{
									var item = iterator.Current;
									if (topObject == null)
										topObject = item;

									// The lookup by item comes first and skips the DataContext
									// assignment. The lookup by null gives a container to rebind,
									// and only when both fail is a new container created, with its
									// handlers attached once.
									var listBoxItem = unusedItems.Recycle(item);
									if (listBoxItem == null)
									{
										listBoxItem = unusedItems.Recycle(null);
										if (listBoxItem == null)
										{
											// рендерим первый раз
											listBoxItem = new ListBoxItem
											{
												Style = ItemsOwner.ItemContainerStyle,
												Content = ItemsOwner.ItemTemplate.LoadContent(),
											};
											InternalChildren.Add(listBoxItem);
											listBoxItem.MouseDown += listItem_MouseDown;
											listBoxItem.KeyDown += listItem_KeyDown;
											listBoxItem.GotFocus += listItem_GotFocus;
										}

										listBoxItem.DataContext = item;
									}

									listBoxItem.SetValue(Canvas.LeftProperty, childItemX);
									listBoxItem.SetValue(Canvas.TopProperty, childItemY);
									listBoxItem.Width = itemSize.Width;
									listBoxItem.Height = itemSize.Height;
									// Selection is applied from the owner on every measure,
									// because one container serves different items over time.
									listBoxItem.IsSelected = ItemsOwner.IsItemSelected(item);
									listBoxItem.Visibility = Visibility.Visible;
									if (ItemsOwner.AlternationCount > 0)
										ListBox.SetAlternationIndex(listBoxItem, visibleGroupIndex % ItemsOwner.AlternationCount);
									listBoxItem.Measure(itemSize);

									// groupTopRow is the running item index here, so this moves
									// keyboard focus to the container at focusPosition. GotFocus
									// is detached around Focus() so listItem_GotFocus does not
									// reset topObject and the focus index or scroll again.
									if (focusPosition.GroupIndex == visibleGroupIndex &&
										focusPosition.ItemIndex == groupTopRow &&
										!listBoxItem.IsFocused &&
										IsKeyboardFocusWithin &&
										focusContainer != listBoxItem)
									{
										listBoxItem.GotFocus -= listItem_GotFocus;
										listBoxItem.Focus();
										listBoxItem.GotFocus += listItem_GotFocus;
									}

									childItemX += itemSize.Width;

									// Example of the wrap check, with margins 10, cell width 120
									// and width 500: after the fourth cell X is 490, and 490 + 10
									// >= 500, so the next cell starts a new row.
									if (childItemX + ItemsMargin.Right >= width)
									{
										childItemX = ItemsMargin.Left - AnimatedHorizontalOffset;
										childItemY += itemSize.Height;
									}

									++groupTopRow;
									++_visibleItemsCount;
								}
							}
						}
						else
						{
							// если за пределами рендерим Zero
							if (!_topPosition.IsValid)
							{
								AddTopGroupItemsCollectionChangedListener(group);
								// рассчитываем смещение внутри группы относительно текущей позиции скролла
								topDeltaOffset = y + ItemsMargin.Top - childVerticalOffset;
								// When the viewport starts below this group's items, item 0 of the
								// group is recorded as the top.
								_topPosition.GroupIndex = visibleGroupIndex;
								_topPosition.ItemIndex = 0;
							}
						}

						y += groupExtent.Height;
						++visibleGroupIndex;
						// The outer loop moves the enumerator itself, so exist becomes false after
						// the last non-empty group.
						exist = groupsEnumerator.MoveNext();
					}
				}
			}

			// Leftover containers stay as children, collapsed and unbound, so later passes can use
			// them again.
			foreach (var unusedChild in unusedChildren)
				if (unusedChild != null)
				{
					unusedChild.Visibility = Visibility.Collapsed;
					unusedChild.DataContext = null;
				}

			foreach (var unusedHeader in unusedHeaders)
				if (unusedHeader != null)
				{
					unusedHeader.Visibility = Visibility.Collapsed;
					unusedHeader.DataContext = null;
				}

			foreach (var unusedItem in unusedItems)
				if (unusedItem != null)
				{
					// If a container that is about to be hidden holds focus, focus moves to the
					// proxy so it stays inside the panel.
					if (unusedItem.IsFocused && IsKeyboardFocusWithin)
					{
						FocusProxy.Focus();
					}

					unusedItem.Visibility = Visibility.Collapsed;
					unusedItem.DataContext = null;
				}

			// Records what actually rendered. The next measure then does not scroll unless a
			// handler or ScrollIntoView changes _lastTopPosition.
			_lastTopPosition = _topPosition;

			SetScrollBarVisibility(availableSize.Height);

			return extentSize;
		}

		/// <summary>
		/// All layout is decided in MeasureOverride. Here each child only gets a rectangle built
		/// from the Canvas coordinates it was given and its desired size.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			foreach (var child in InternalChildren.OfType<GroupItem>())
			{
				var bounds = new Rect(Canvas.GetLeft(child), Canvas.GetTop(child), child.DesiredSize.Width, child.DesiredSize.Height);
				child.Arrange(bounds);
			}

			foreach (var child in InternalChildren.OfType<HeaderItem>())
			{
				var bounds = new Rect(Canvas.GetLeft(child), Canvas.GetTop(child), child.DesiredSize.Width, child.DesiredSize.Height);
				child.Arrange(bounds);
			}

			foreach (var child in InternalChildren.OfType<ListBoxItem>())
			{
				var bounds = new Rect(Canvas.GetLeft(child), Canvas.GetTop(child), child.DesiredSize.Width, child.DesiredSize.Height);
				child.Arrange(bounds);
			}

			return finalSize;
		}

		/// <summary>
		/// Space selects the container that has the key, following the modifier rules in
		/// SelectItem.
		/// </summary>
		private void listItem_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Space)
			{
				SelectItem((ListBoxItem)sender);
				e.Handled = true;
			}
		}

		/// <summary>
		/// A left click always selects. A right click selects only an unselected item, so
		/// right-clicking inside an existing selection keeps it. The event is marked handled in
		/// both cases.
		/// </summary>
		private void listItem_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left || e.ChangedButton == MouseButton.Right)
			{
				var listBoxItem = (ListBoxItem)sender;
				if (e.ChangedButton != MouseButton.Right || !listBoxItem.IsSelected)
					SelectItem(listBoxItem);
				e.Handled = true;
			}
		}

		/// <summary>
		/// Turns the focused container back into positions. The flat index adds up the item counts
		/// of earlier groups; for example, groups of 5 and 3 with item 1 of the second give 6. That
		/// index becomes FocusedItemIndex and is scrolled into view, or is set to 0 when the item
		/// is in no group.
		/// </summary>
		private void listItem_GotFocus(object sender, RoutedEventArgs e)
		{
			var owner = ItemsOwner;
			var groups = owner.Items.Groups;
			if (groups == null)
				return;
			var listBoxItem = (ListBoxItem)sender;
			var groupIndex = 0;

			topObject = null;
			focusPosition = CompoundIndex.Zero;
			var visibleIndex = 0;
			foreach (CollectionViewGroup group in groups.OfType<CollectionViewGroup>())
			{
				var itemIndex = group.Items.IndexOf(listBoxItem.DataContext);
				if (itemIndex >= 0)
				{
					topObject = listBoxItem.DataContext;
					focusPosition = new CompoundIndex(groupIndex, itemIndex);
					visibleIndex += itemIndex;
					owner.FocusedItemIndex = visibleIndex;
					ScrollIntoView(visibleIndex);
					return;
				}
				visibleIndex += group.Items.Count();
				groupIndex++;
			}
			owner.FocusedItemIndex = 0;
		}

		/// <summary>
		/// Starting a zoom captures the anchor from the current layout. Ending it clears the
		/// anchor, so MeasureOverride goes back to restoring the top position.
		/// </summary>
		public override void OnIsZoomingChanged()
		{
			base.OnIsZoomingChanged();
			zoomingIndex = IsZooming ? GetZoomItemIndex(ItemSize) : CompoundIndex.Undefined;
		}

		/// <summary>
		/// Calculate the height of a group.
		/// </summary>
		/// <param name="group">Group to be calculated.</param>
		/// <param name="itemSize">Items size.</param>
		/// <returns>The height of the group.</returns>
		private double CalcGroupHeight(CollectionViewGroup group, Size itemSize)
		{
			var count = group.ItemCount;
			if (count == 0)
				return 0;
			var itemsRow = (count + _itemsPreRow - 1) / _itemsPreRow;
			var height = Math.Max(MinItemsHeight, itemsRow * itemSize.Height) + ItemsMargin.Top + ItemsMargin.Bottom;

			if (!string.IsNullOrEmpty(SkipHeaderHeightWithGroupName))
			{
				var groupName = group.Name.ToString();
				if (!string.IsNullOrEmpty(groupName) && groupName == SkipHeaderHeightWithGroupName)
				{
					height -= GroupTopHeaderHeight;
				}
			}

			return height;
		}

		/// <summary>
		/// Calculates the size (width and height) of a group.
		/// </summary>
		/// <param name="group">The group to be calculated.</param>
		/// <param name="itemSize">Size of the items.</param>
		/// <returns>The size of the group.</returns>
		private Size CalcGroupSize(CollectionViewGroup group, Size itemSize, double panelWidth)
		{
			if (group.ItemCount == 0)
				return new Size(0, 0);
			return new Size(Math.Max(_itemsPreRow * itemSize.Width + ItemsMargin.Left + ItemsMargin.Right, panelWidth), CalcGroupHeight(group, itemSize));
		}

		/// <summary>
		/// Picks the item to hold in place while zooming. It finds the group and row at the current
		/// VerticalOffset, then scans the items visible from there and returns the first selected
		/// one; if none is selected, it returns the first visible item. Returns Undefined when
		/// there are no items or the offset lies past them.
		/// </summary>
		private CompoundIndex GetZoomItemIndex(Size itemSize)
		{
			var owner = ItemsOwner;
			if (owner == null)
				return CompoundIndex.Undefined;
			if (owner.Items == null)
				return CompoundIndex.Undefined;
			if (owner.Items.Count == 0)
				return CompoundIndex.Undefined;
			var groups = owner.Items.Groups;
			if (groups == null || groups.Count == 0)
				return CompoundIndex.Undefined;

			double y = 0;
			double targetY = VerticalOffset;

			var panelMargin = ItemsMargin;
			var extent = AvailableSize;

			var maxHeight = Math.Min(ExtentHeight, extent.Height);

			var maxWidth = Math.Min(ExtentWidth, extent.Width);

			if (itemSize.Width > extent.Width - (panelMargin.Left + panelMargin.Right))
				itemSize.Width = extent.Width - (panelMargin.Left + panelMargin.Right);

			using (var groupsEnumerator = groups.OfType<CollectionViewGroup>().GetEnumerator())
			{
				// Counts every group, empty ones too, which matches the Take(GroupIndex) over all
				// groups in MeasureOverride's zoom branch.
				var visibleIndex = 0;
				var exist = false;

				while (y <= targetY)
				{
					if (!(exist = groupsEnumerator.MoveNext()))
						break;
					if (groupsEnumerator.Current.Items.Count() > 0)
					{
						double height = CalcGroupHeight(groupsEnumerator.Current, itemSize);
						if (y + height >= targetY)
							break;
						y += height;
					}
					++visibleIndex;
				}

				double skipPixelHeight = 0.0d;
				if (!string.IsNullOrEmpty(SkipHeaderHeightWithGroupName))
				{
					var groupName = groupsEnumerator.Current.Name.ToString();
					if (!string.IsNullOrEmpty(groupName) && groupName == SkipHeaderHeightWithGroupName)
					{
						skipPixelHeight = GroupTopHeaderHeight;
					}
				}

				var topRow = 0;

				if (y + panelMargin.Top - skipPixelHeight < targetY)
				{
					// The row is found as in MeasureOverride and scaled to an item index,
					// including the header skip for the named group.
					topRow = (int)Math.Floor((targetY - y - panelMargin.Top + skipPixelHeight) / (itemSize.Height + 0.0)) * _itemsPreRow;
				}

				if (!exist)
					return CompoundIndex.Undefined;

				if (topRow >= groupsEnumerator.Current.Items.Count())
					return CompoundIndex.Undefined;

				CompoundIndex selected = new CompoundIndex(visibleIndex, topRow);

				while (y < targetY + maxHeight && exist)
				{
					var groupCount = groupsEnumerator.Current.Items.Count();
					// Если в группе нет элементов то группа не рендерится и HEADER не рисуются
					var headerHeight = CalcGroupSize(groupsEnumerator.Current, itemSize, extent.Width).Height;

					topRow = 0;

					if (y + panelMargin.Top < targetY)
					{
						topRow = (int)Math.Floor((targetY - y - panelMargin.Top) / (itemSize.Height + 0.0)) * _itemsPreRow;
					}

					if (topRow < groupCount)
					{
						var childItemsY = y + panelMargin.Top - skipPixelHeight + topRow / _itemsPreRow * itemSize.Height - targetY;

						var childItemX = panelMargin.Left - AnimatedHorizontalOffset;

						using (var iterator = groupsEnumerator.Current.Items.Skip(topRow).GetEnumerator())
						{
							// начинаем c Первого видимого элемента
							while (childItemsY < maxHeight && iterator.MoveNext())
							{
								var item = iterator.Current;
								// The first selected item met while walking the visible rows wins.
								if (owner.SelectedItems.Contains(item))
									return new CompoundIndex(visibleIndex, topRow);
								childItemX += itemSize.Width;

								if (childItemX + panelMargin.Right >= maxWidth)
								{
									childItemX = panelMargin.Left - AnimatedHorizontalOffset;
									childItemsY += itemSize.Height;
								}

								++topRow;
							}
						}
					}
					y += headerHeight;
					++visibleIndex;
					exist = groupsEnumerator.MoveNext();
				}

				return selected;
			}
		}

		/// <summary>
		/// Maps a position counted from the first rendered item to a flat index over all groups. It
		/// starts from the items before _topPosition, then walks the groups from the top one; for
		/// example, with top (0,3), position 1 gives 4. Returns -1 without an owner, without
		/// groups, or while _topPosition is Undefined.
		/// </summary>
		public override int IndexFromGeneratorPosition(int position)
		{
			if (ItemsOwner == null)
				return -1;

			var groups = ItemsOwner.Items.Groups;
			if ((groups == null ? 0 : groups.Count) == 0)
				return -1;

			if (_topPosition == CompoundIndex.Undefined)
				return -1;

			var currentPosition = _topPosition.ItemIndex;
			var index = groups.OfType<CollectionViewGroup>().Take(_topPosition.GroupIndex).Sum(group => group.ItemCount);
			var visibleItemsCount = _visibleItemsCount;
			foreach (CollectionViewGroup group in groups.OfType<CollectionViewGroup>().Skip(_topPosition.GroupIndex))
			{
				index += currentPosition;
				var groupItems = group.Items.Skip(currentPosition).Count();
				if (position < groupItems || position < visibleItemsCount)
					return index + Math.Min(position, groupItems - 1);
				visibleItemsCount -= groupItems;
				position -= groupItems;
				index += groupItems;
				currentPosition = 0;
			}

			return -1;
		}

		/// <summary>
		/// Splits the flat index into a group and an item by subtracting each group's ItemCount
		/// until the index fits; for example, groups of 5 and 3 with index 6 give (1,1). When focus
		/// moves without a scroll, a measure is still queued so the new focus reaches a container.
		/// Returns false for an index past all items.
		/// </summary>
		public override bool ScrollFocusToIndex(int index)
		{
			var owner = ItemsOwner;
			var groups = owner.Items.Groups;
			if ((groups == null ? 0 : groups.Count) == 0)
				return false;

			var groupIndex = 0;
			var itemIndex = index;
			foreach (CollectionViewGroup group in groups.OfType<CollectionViewGroup>())
			{
				if (itemIndex < group.ItemCount)
				{
					var scroll = ScrollIntoView(index);
					var newFocusPosition = new CompoundIndex(groupIndex, itemIndex);
					if (newFocusPosition != focusPosition)
					{
						focusPosition = newFocusPosition;
						focusObject = group.Items.ElementAt(itemIndex);

						if (!scroll)
						{
							scroll = true;
							BeginInvalidateMeasure();
						}
					}

					owner.FocusedItemIndex = index;
					return scroll;
				}
				itemIndex -= group.ItemCount;
				++groupIndex;
			}

			return false;
		}

		/// <summary>
		/// Works like ScrollFocusToIndex, but finds the item with IndexOf in each group and adds up
		/// ItemCount to get the flat index. Returns false when no group holds the item.
		/// </summary>
		public override bool ScrollFocusToItem(object item)
		{
			var owner = ItemsOwner;

			if (owner == null)
				return false;
			if (owner.Items == null)
				return false;

			var groups = owner.Items.Groups;
			if (groups == null)
				return false;

			int index = 0, groupIndex = 0;
			foreach (CollectionViewGroup group in groups.OfType<CollectionViewGroup>())
			{
				if (group == null || group.Items == null)
					continue;
				var itemIndex = group.Items.IndexOf(item);
				if (itemIndex >= 0)
				{
					var scroll = ScrollIntoView(index + itemIndex);
					var newFocusPosition = new CompoundIndex(groupIndex, itemIndex);
					if (newFocusPosition != focusPosition)
					{
						focusPosition = newFocusPosition;
						focusObject = item;
						if (!scroll)
						{
							scroll = true;
							BeginInvalidateMeasure();
						}
					}

					owner.FocusedItemIndex = index + itemIndex;
					return scroll;
				}

				index += group.ItemCount;
				++groupIndex;
			}

			return false;
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public override bool ScrollIntoView(int index)
		{
			try
			{
				var itemsSource = ItemsOwner.Items;

				if (itemsSource == null)
					return false;

				var groups = itemsSource.Groups;
				if ((groups == null ? 0 : groups.Count) == 0)
					return false;

				var extent = new Size(ViewportWidth, ViewportHeight);
				var itemSize = ItemSize;
				var focusPosition = CompoundIndex.Zero;
				double y = 0;

				foreach (CollectionViewGroup group in groups.OfType<CollectionViewGroup>())
				{
					if (group.ItemCount > index)
						break;
					y += CalcGroupSize(group, itemSize, extent.Width).Height;
					index -= group.ItemCount;
					focusPosition.GroupIndex++;
				}

				focusPosition.ItemIndex = index;

				// Before the panel has a viewport, the target goes into _lastTopPosition.
				// _topPosition becomes Undefined so the two differ, and the next measure restores
				// the target as the top.
				if (ViewportHeight == 0)
				{
					_lastTopPosition = focusPosition;
					_topPosition = CompoundIndex.Undefined;
					topDeltaOffset = 0;
					return true;
				}

				y += ItemsMargin.Top;
				// For example, index 9 at 4 per row with 60px rows adds 2 * 60 = 120 below the
				// group's top margin.
				y += (index / _itemsPreRow) * itemSize.Height;

				if (y < VerticalOffset)
				{
					// Copying _topPosition into _lastTopPosition keeps the next measure from also
					// scrolling back to an older remembered top.
					_lastTopPosition = _topPosition;
					topDeltaOffset = 0;
					return SetVerticalOffset(y);
				}

				if (y + itemSize.Height > VerticalOffset + extent.Height)
				{
					_lastTopPosition = _topPosition;
					topDeltaOffset = 0;
					return SetVerticalOffset(y + itemSize.Height - extent.Height);
				}

				return false;
			}
			catch (Exception exception)
			{
				Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(exception);
			}
			return false;
		}

		/// <summary>
		/// Inside a group, moves one row up. From the first row it jumps to the same column in the
		/// last row of the nearest earlier non-empty group, clamped to that group's last item. For
		/// example, column 2 into a group of 10 items at 4 per row gives 8 + 2 = 10, which is
		/// clamped to 9.
		/// </summary>
		protected override bool MoveFocusUp()
		{
			if (focusPosition.ItemIndex >= _itemsPreRow)
			{
				focusPosition.ItemIndex -= _itemsPreRow;
				return true;
			}

			var groups = ItemsOwner.Items.Groups;

			for (int i = focusPosition.GroupIndex - 1; i >= 0; i--)
			{
				int count = (groups[i] as CollectionViewGroup).Items.Count();
				if (count != 0)
				{
					var row = Math.Max(0, focusPosition.ItemIndex) % _itemsPreRow;
					var maxRow = (count - 1) / _itemsPreRow;
					focusPosition.ItemIndex = Math.Min(count - 1, maxRow * _itemsPreRow + row);
					focusPosition.GroupIndex = i;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Moves one row down inside the group. If a next row exists but is too short for the
		/// column, it goes to the group's last item; otherwise it takes the same column in the next
		/// non-empty group, clamped to that group's size. For example, with 10 items at 4 per row,
		/// item 5 goes to 9, and item 7 also ends at 9.
		/// </summary>
		protected override bool MoveFocusDown()
		{
			var groups = ItemsOwner.Items.Groups;
			var focusItemIndex = Math.Max(0, focusPosition.ItemIndex);
			var focusGroupIndex = Math.Min(Math.Max(0, focusPosition.GroupIndex), groups.Count - 1);
			var itemsInFocusGroup = (groups[focusGroupIndex] as CollectionViewGroup).Items.Count();

			if (focusItemIndex + _itemsPreRow < itemsInFocusGroup)
			{
				focusPosition.ItemIndex = focusItemIndex + _itemsPreRow;
				return true;
			}

			var maxFocusItemRows = (itemsInFocusGroup + _itemsPreRow - 1) / _itemsPreRow;
			if (focusItemIndex / _itemsPreRow < maxFocusItemRows - 1)
			{
				focusPosition.ItemIndex = itemsInFocusGroup - 1;
				return true;
			}

			for (int i = focusGroupIndex + 1; i < groups.Count; i++)
			{
				var count = (groups[i] as CollectionViewGroup).Items.Count();
				if (count != 0)
				{
					focusPosition.GroupIndex = i;
					focusPosition.ItemIndex = Math.Min(focusItemIndex % _itemsPreRow, count - 1);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Steps back in reading order, crossing from the first item of a group to the last item of
		/// the previous non-empty group.
		/// </summary>
		protected override bool MoveFocusLeft()
		{
			if (focusPosition.ItemIndex > 0)
			{
				focusPosition.ItemIndex--;
				return true;
			}

			var groups = ItemsOwner.Items.Groups;

			for (int i = focusPosition.GroupIndex - 1; i >= 0; i--)
			{
				var count = (groups[i] as CollectionViewGroup).Items.Count();
				if (count != 0)
				{
					focusPosition.GroupIndex = i;
					focusPosition.ItemIndex = count - 1;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Steps forward in reading order, crossing from the last item of a group to the first item
		/// of the next non-empty group.
		/// </summary>
		protected override bool MoveFocusRight()
		{
			var groups = ItemsOwner.Items.Groups;

			var focusGroupIndex = Math.Max(0, focusPosition.GroupIndex);
			var focusGroupItemsCount = (groups[focusGroupIndex] as CollectionViewGroup).Items.Count();
			var focusItemIndex = Math.Max(0, focusPosition.ItemIndex);
			if (focusItemIndex < focusGroupItemsCount - 1)
			{
				focusPosition.ItemIndex = focusItemIndex + 1;
				return true;
			}

			for (int i = focusGroupIndex + 1; i < groups.Count; i++)
			{
				if ((groups[i] as CollectionViewGroup).Items.Count() != 0)
				{
					focusPosition.GroupIndex = i;
					focusPosition.ItemIndex = 0;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Moves by a viewport's worth of whole rows, at least two, inside the group when it can.
		/// Otherwise it estimates the space left below the rest of the current group, skips whole
		/// groups that fit in it, and lands in the group where the space runs out, in the same
		/// column. Returns whether the focus changed.
		/// </summary>
		protected override bool MoveFocusPageDown()
		{
			var groups = ItemsOwner.Items.Groups;
			var focusGroupIndex = Math.Max(0, focusPosition.GroupIndex);
			var focusItemIndex = Math.Max(0, focusPosition.ItemIndex);
			var itemsPreRow = _itemsPreRow;
			var itemSize = ItemSize;
			var height = Math.Max(itemSize.Height * 2, ViewportHeight);
			// For example, a 300px viewport with 60px rows at 4 per row gives floor(5) * 4 = 20
			// items.
			var itemsPreHeight = ((int)Math.Floor(height / (itemSize.Height + 0.0))) * itemsPreRow;
			var focusGroup = groups[focusGroupIndex] as CollectionViewGroup;
			if (itemsPreHeight + focusItemIndex < focusGroup.Items.Count())
			{
				focusPosition.ItemIndex += itemsPreHeight;
				return true;
			}

			// estimate space viewport
			var panelMargin = ItemsMargin;
			var focusItemsRow = focusItemIndex / itemsPreRow;
			var groupRows = (focusGroup.Items.Count() + itemsPreRow - 1) / itemsPreRow;
			var rest = height - (panelMargin.Bottom + (groupRows - focusItemsRow) * itemSize.Height);
			rest -= panelMargin.Top;

			var lastGroup = focusPosition.GroupIndex + 1;
			for (; rest > 0 && lastGroup < groups.Count; lastGroup++)
			{
				CollectionViewGroup group = groups[lastGroup] as CollectionViewGroup;
				var groupHeight = CalcGroupSize(group, itemSize, AvailableSize.Width).Height;

				if (groupHeight > rest)
					break;

				rest -= groupHeight;
			}

			var oldFocusPosition = focusPosition;

			if (lastGroup >= groups.Count)
			{
				focusPosition.GroupIndex = groups.Count - 1;
				focusPosition.ItemIndex = Math.Min((groups[focusPosition.GroupIndex] as CollectionViewGroup).Items.Count() - 1, focusItemIndex % itemsPreRow);
			}
			else if (rest <= 0)
			{
				focusPosition.GroupIndex = lastGroup;
				focusPosition.ItemIndex = Math.Min((groups[lastGroup] as CollectionViewGroup).Items.Count() - 1, focusItemIndex % itemsPreRow);
			}
			else
			{
				CollectionViewGroup group = groups[lastGroup] as CollectionViewGroup;
				// The leftover space rounded up to whole rows says how far into the landing group
				// to go.
				var offsetRows = (int)Math.Ceiling((rest) / (itemSize.Height + 0.0));
				focusPosition.GroupIndex = lastGroup;
				focusPosition.ItemIndex = Math.Min(group.Items.Count() - 1, (offsetRows * itemsPreRow) + (focusItemIndex % itemsPreRow));
			}

			return oldFocusPosition != focusPosition;
		}

		/// <summary>
		/// Works like MoveFocusPageDown, but upward. The page size uses Ceiling, so a page is one
		/// row longer when the viewport is not a whole number of rows. Returns false at the first
		/// position.
		/// </summary>
		protected override bool MoveFocusPageUp()
		{
			if (focusPosition.CompareTo(CompoundIndex.Zero) <= 0)
				return false;

			var itemsPreRow = _itemsPreRow;
			var itemSize = ItemSize;
			var height = Math.Max(itemSize.Height * 2, ViewportHeight);
			var itemsPreHeight = ((int)Math.Ceiling(height / (itemSize.Height + 0.0))) * itemsPreRow;
			if (itemsPreHeight <= focusPosition.ItemIndex)
			{
				focusPosition.ItemIndex -= itemsPreHeight;
				return true;
			}

			// estimate space viewport
			var groups = ItemsOwner.Items.Groups;
			var focusItemIndex = Math.Max(0, focusPosition.ItemIndex);
			var panelMargin = ItemsMargin;
			var rest = height - (panelMargin.Top + (focusItemIndex / itemsPreRow) * itemSize.Height);
			var firstGroup = focusPosition.GroupIndex - 1;

			rest -= panelMargin.Bottom;
			for (; rest > 0 && firstGroup >= 0; firstGroup--)
			{
				CollectionViewGroup group = groups[firstGroup] as CollectionViewGroup;
				var groupHeight = CalcGroupSize(group, itemSize, AvailableSize.Width).Height;

				if (groupHeight > rest)
					break;

				rest -= groupHeight;
			}

			var oldFocusPosition = focusPosition;

			if (firstGroup < 0)
			{
				focusPosition.GroupIndex = 0;
				focusPosition.ItemIndex = Math.Min((groups[0] as CollectionViewGroup).Items.Count() - 1, focusItemIndex % itemsPreRow);
			}
			else if (rest <= 0)
			{
				focusPosition.GroupIndex = firstGroup;
				focusPosition.ItemIndex = Math.Min((groups[firstGroup] as CollectionViewGroup).Items.Count() - 1, focusItemIndex % itemsPreRow);
			}
			else
			{
				focusPosition.GroupIndex = firstGroup;
				CollectionViewGroup group = groups[firstGroup] as CollectionViewGroup;
				var offsetRows = (int)Math.Ceiling((rest) / (itemSize.Height + 0.0));
				var groupRows = (group.Items.Count() + itemsPreRow - 1) / itemsPreRow;
				// Counts offsetRows back from the group's last row, so landing keeps the same
				// column.
				focusPosition.ItemIndex = Math.Min(group.Items.Count() - 1, Math.Max(0, groupRows - offsetRows) * itemsPreRow + (focusItemIndex % itemsPreRow));
			}

			return oldFocusPosition != focusPosition;
		}

		/// <summary>
		/// Goes to the first item of the first group. Returns false when focus is already there.
		/// </summary>
		protected override bool MoveFocusHome()
		{
			if (focusPosition.CompareTo(CompoundIndex.Zero) <= 0)
				return false;

			focusPosition = CompoundIndex.Zero;

			return true;
		}

		/// <summary>
		/// Targets the last item of the last group and reports whether that changed the focus.
		/// </summary>
		protected override bool MoveFocusEnd()
		{
			var groups = ItemsOwner.Items.Groups;
			var groupIndex = groups.Count - 1;
			var itemIndex = (groups[groupIndex] as CollectionViewGroup).Items.Count() - 1;

			var oldFocusPosition = focusPosition;

			focusPosition = new CompoundIndex(groupIndex, itemIndex);

			return oldFocusPosition != focusPosition;
		}

		/// <summary>
		/// Applies a moved focusPosition. It adds up the ItemCount of earlier groups to get the
		/// flat index, stores that index and the focused object, selects the item under the current
		/// modifiers, and scrolls it into view.
		/// </summary>
		protected override void DidNavigationFinished()
		{
			if (!focusPosition.IsValid)
				return;
			var owner = ItemsOwner;
			var groups = owner.Items.Groups;
			if (groups == null)
				return;

			var visibleIndex = 0;
			foreach (CollectionViewGroup group in groups.OfType<CollectionViewGroup>().Take(focusPosition.GroupIndex))
			{
				visibleIndex += group.ItemCount;
			}

			var focusGroup = groups[focusPosition.GroupIndex] as CollectionViewGroup;
			visibleIndex += focusPosition.ItemIndex;

			var focusItem = focusGroup.Items.ElementAt(focusPosition.ItemIndex);

			owner.FocusedItemIndex = visibleIndex;
			focusObject = focusItem;

			SelectItem(focusItem);

			ScrollIntoView(visibleIndex);
		}

		/// <summary>
		/// Focuses the container first; when focus moves, listItem_GotFocus updates focusPosition
		/// before the selection uses it. The measure request then refreshes IsSelected on the
		/// containers.
		/// </summary>
		private void SelectItem(ListBoxItem item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));
			item.Focus();
			SelectItem(item.DataContext);
			BeginInvalidateMeasure();
		}

		/// <summary>
		/// Shift replaces the selection with the range from the anchor to the focus. Ctrl toggles
		/// the item only on a left click or Space and moves the anchor there. Ctrl+Shift adds the
		/// range to the existing selection. No modifier selects just this item and makes it the
		/// anchor, and any other modifier mix takes that same default branch.
		/// </summary>
		private void SelectItem(object item)
		{
			ListBox owner = ItemsOwner;
			if (owner == null)
				return;

			switch (Keyboard.Modifiers)
			{
				case ModifierKeys.Shift:
					owner.ClearSelection();
					ExtendSelectionToFocusedItem();
					break;
				case ModifierKeys.Control:
					if (Mouse.LeftButton == MouseButtonState.Pressed || Keyboard.IsKeyDown(Key.Space))
					{
						UpdateExtendedSelectionAnchor();
						if (owner.IsItemSelected(item))
							owner.UnselectItemInternal(item);
						else
							owner.SelectItemInternal(item);
					}
					break;
				case ModifierKeys.Control | ModifierKeys.Shift:
					ExtendSelectionToFocusedItem();
					break;
				default:
					owner.ClearSelection();
					UpdateExtendedSelectionAnchor();
					owner.SelectItemInternal(item);
					break;
			}
		}

		private void UpdateExtendedSelectionAnchor()
		{
			extendedSelectionAnchor = focusPosition;
		}

		/// <summary>
		/// Selects every item from the anchor to the focus inclusive, in group order. Without an
		/// anchor the focus becomes the anchor, so the range is a single item. The two positions
		/// are ordered before use, and their group indices are clamped to the existing groups.
		/// Nothing is unselected here.
		/// </summary>
		private void ExtendSelectionToFocusedItem()
		{
			if (!focusPosition.IsValid)
				return;

			ListBox owner = ItemsOwner;
			var groups = owner.Items.Groups;
			if (groups == null)
				return;

			if (!extendedSelectionAnchor.IsValid)
			{
				extendedSelectionAnchorObject = focusObject;
				extendedSelectionAnchor = focusPosition;
			}

			var topFocusIndex = Comparable.Min(focusPosition, extendedSelectionAnchor);
			var bottomFocusIndex = Comparable.Max(focusPosition, extendedSelectionAnchor);

			CollectionViewGroup topGroup = groups[Math.Min(groups.Count - 1, Math.Max(0, topFocusIndex.GroupIndex))] as CollectionViewGroup;
			CollectionViewGroup bottomGroup = groups[Math.Min(groups.Count - 1, Math.Max(0, bottomFocusIndex.GroupIndex))] as CollectionViewGroup;

			if (topGroup == bottomGroup)
			{
				// For example, anchor (2,3) and focus (2,6) select items 3 through 6 with
				// Skip(3).Take(4).
				foreach (var item in topGroup.Items.Skip(topFocusIndex.ItemIndex).Take(bottomFocusIndex.ItemIndex - topFocusIndex.ItemIndex + 1))
					owner.SelectItemInternal(item);
			}
			else
			{
				// Across groups, this selects the tail of the top group, every group in between,
				// and the head of the bottom group up to the focus item.
				foreach (var item in topGroup.Items.Skip(topFocusIndex.ItemIndex))
					owner.SelectItemInternal(item);

				for (int i = topFocusIndex.GroupIndex + 1; i < bottomFocusIndex.GroupIndex && i < groups.Count; i++)
				{
					foreach (var item in (groups[i] as CollectionViewGroup).Items)
						owner.SelectItemInternal(item);
				}

				foreach (var item in bottomGroup.Items.Take(bottomFocusIndex.ItemIndex + 1))
					owner.SelectItemInternal(item);
			}
		}

		/// <summary>
		/// The base handles the event first. Changes to the top group's items shift the remembered
		/// top item, and every watched collection goes to OnGroupItemsCollectionChanged. Returns
		/// true for any CollectionChangedEventManager event the base did not take.
		/// </summary>
		public override bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			if (base.ReceiveWeakEvent(managerType, sender, e))
				return true;

			if (managerType == typeof(CollectionChangedEventManager))
			{
				var args = (NotifyCollectionChangedEventArgs)e;
				if (topGroup != null && topGroup.IsAlive &&
					topGroup.Target != null &&
					(topGroup.Target as CollectionViewGroup).Items == sender)
				{
					OnTopGroupItemsCollectionChanged(sender, args);
				}

				if (groupItemsList.Contains(sender as ReadOnlyObservableCollection<object>))
				{
					OnGroupItemsCollectionChanged(sender, args);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Rubber-band selection. It lays the groups out again from the actual size, with this
		/// element's Margin as origin, and changes only items whose cell meets the new rectangle
		/// but not the old one, or the reverse. Content and groups that touch neither rectangle are
		/// skipped. Returns whether any selection changed.
		/// </summary>
		protected override bool UpdateSelection(Rect newRectangle, Rect oldRectangle)
		{
			var updated = false;

			var owner = ItemsOwner;

			var groups = owner.Items.Groups;
			int groupCount = groups == null ? 0 : groups.Count;
			var childSize = new Size(ActualWidth, ActualHeight);
			var MinItemsHeight = this.MinItemsHeight;
			if (groupCount == 0)
				return updated;

			var extentSize = new Size();
			var itemSize = ItemSize;
			var panelMargin = ItemsMargin;
			// This also rewrites _itemsPreRow from ActualWidth, and the other methods then use
			// that value.
			_itemsPreRow = Math.Max(1, (int)Math.Floor((childSize.Width - (panelMargin.Left + panelMargin.Right)) / itemSize.Width));
			extentSize.Width = panelMargin.Left + panelMargin.Right + _itemsPreRow * itemSize.Width;

			foreach (var group in groups.OfType<CollectionViewGroup>().Where(item => item.Items.Count > 0))
			{
				extentSize.Height += CalcGroupHeight(group, itemSize);
			}

			var childRectangle = new Rect(Margin.Left, Margin.Top, extentSize.Width, extentSize.Height);

			if (!childRectangle.IntersectsWith(newRectangle) &&
				!childRectangle.IntersectsWith(oldRectangle))
			{
				return false;
			}

			var groupX = Margin.Left + panelMargin.Left;
			var groupY = Margin.Top + panelMargin.Top;
			var zItemPerRow = _itemsPreRow;
			var childRect = new Rect(new Point(groupX, groupY), itemSize);

			var currRow = 0;
			foreach (CollectionViewGroup group in groups.OfType<CollectionViewGroup>().Where(group => group.Items.Count > 0))
			{
				currRow = 0;

				if (!string.IsNullOrEmpty(SkipHeaderHeightWithGroupName))
				{
					var groupName = group.Name.ToString();
					if (!string.IsNullOrEmpty(groupName) && groupName == SkipHeaderHeightWithGroupName)
					{
						childRect.Offset(0, -GroupTopHeaderHeight);
					}
				}

				// The group rectangle covers only the item rows, not MinItemsHeight or the
				// margins.
				var groupRect = new Rect(childRect.TopLeft, new Size(_itemsPreRow * itemSize.Width, ((group.ItemCount + _itemsPreRow - 1) / _itemsPreRow) * itemSize.Height));

				if (!groupRect.IntersectsWith(newRectangle) &&
					!groupRect.IntersectsWith(oldRectangle))
				{
					childRect.X = groupX;
					childRect.Y += Math.Max(MinItemsHeight, groupRect.Height) + panelMargin.Top + panelMargin.Bottom;
					continue;
				}

				var offsetY = childRect.Y;

				foreach (object item in group.Items)
				{
					// Items whose cell lies wholly inside or outside both rectangles keep their
					// state, so earlier clicks survive a drag.
					var isSelected = childRect.IntersectsWith(newRectangle);
					var wasSelected = childRect.IntersectsWith(oldRectangle);
					if (isSelected != wasSelected)
					{
						if (isSelected)
						{
							if (!owner.IsItemSelected(item))
							{
								owner.SelectItemInternal(item);
								updated = true;
							}
						}
						else if (owner.IsItemSelected(item))
						{
							owner.UnselectItemInternal(item);
							updated = true;
						}
					}

					childRect.X += itemSize.Width;

					if (++currRow != zItemPerRow) continue;
					currRow = 0;

					childRect.X = groupX;
					childRect.Y += itemSize.Height;
				}

				childRect.X = groupX;
				// The next group starts below the larger of MinItemsHeight and the rows, plus both
				// margins.
				childRect.Y = offsetY + Math.Max(MinItemsHeight, groupRect.Height) + panelMargin.Top + panelMargin.Bottom;
			}

			return updated;
		}

		/// <summary>Gets the size of the group panel.</summary>
		/// <param name="groupName">Name of the group.</param>
		/// <returns></returns>
		public Size GetGroupPanelVisibleSize(string groupName)
		{
			if (string.IsNullOrEmpty(groupName))
				return new Size();

			var groups = ItemsOwner.Items.Groups;
			if (groups.IsNullOrEmpty())
				return new Size();

			CollectionViewGroup item = groups.OfType<CollectionViewGroup>().Where(g => g.Name.ToString() == groupName).FirstOrDefault();
			if (item == null)
				return new Size();

			var count = (item.ItemCount + _itemsPreRow - 1) / _itemsPreRow;
			var itemSize = ItemSize;
			double bounds = Math.Floor(count * itemSize.Height);

			bounds += ItemsMargin.Top + ItemsMargin.Bottom;

			if (!string.IsNullOrEmpty(SkipHeaderHeightWithGroupName) && groupName == SkipHeaderHeightWithGroupName)
			{
				bounds -= GroupTopHeaderHeight;
			}

			if (VerticalOffset >= bounds)
				return new Size();

			return new Size(AvailableSize.Width, bounds - VerticalOffset);
		}
	}
}
