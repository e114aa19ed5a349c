/*
 * Lays out grouped items as stacked group containers, each placed at a vertical offset computed
 * from item counts rather than from realized visuals, and virtualizes them. A measure pass first
 * sums estimated group heights to find which groups overlap the viewport. It then realizes and
 * measures only those containers and stores each one's offset in an attached property that arrange
 * reads back. The header height and items indent are learned from the first realized containers
 * and feed later measure passes and rubber-band selection. Keyboard paging, bringing an index into
 * view and zoom anchoring all use the same height formula to turn a flat item index into a scroll
 * offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Ellemex.Library;
using Ellemex.Library.Extensions;

namespace Elnolin.Sdk.Panels
{
    /// <summary>
    /// Needs a grouped ItemsControl as owner with CanContentScroll enabled. The height formula
    /// counts one ItemHeight per item in a group, so scrolling stays correct only while realized
    /// containers match that estimate.
    /// </summary>
    public sealed class VirtualizingMusicGroupingPanel : VirtualizingSelectionRectPanel
	{
		#region Attached properties

		/// <summary>
		/// Top of a realized group container relative to the view. It is written during measure for
		/// each visible container and read back by ArrangeOverride to place it.
		/// </summary>
		public static readonly DependencyProperty VerticalGroupOffsetProperty = DependencyProperty.RegisterAttached(
			"VerticalGroupOffset", typeof(double), typeof(VirtualizingMusicGroupingPanel));


        /// <summary>
        /// Inherited spacing around each group's items. Top and Bottom are added to every group
        /// height, so the default of 10 above and 20 below adds 30 per group.
        /// </summary>
        public static readonly DependencyProperty ItemsMarginProperty = DependencyProperty.RegisterAttached(
            "ItemsMargin", typeof(Thickness), typeof(VirtualizingMusicGroupingPanel),
            new FrameworkPropertyMetadata(new Thickness(0, 10, 0, 20),
                      FrameworkPropertyMetadataOptions.Inherits));


        /// <summary>
        /// Chooses the group geometry used by rubber-band selection. When true, groups are indented
        /// and spaced by ItemsMargin; otherwise they are offset by the measured header height.
        /// </summary>
        public static readonly DependencyProperty UseGroupItemHeightProperty = DependencyProperty.Register(
            "UseGroupItemHeight", typeof(bool), typeof(VirtualizingMusicGroupingPanel),
            new UIPropertyMetadata(false));


		public static double GetVerticalGroupOffset(DependencyObject obj)
		{
			if (obj == null) { throw new ArgumentNullException("obj"); }

			return (double)obj.GetValue(VerticalGroupOffsetProperty);
		}

		public static void SetVerticalGroupOffset(DependencyObject obj, double value)
		{
			if (obj == null) { throw new ArgumentNullException("obj"); }

			obj.SetValue(VerticalGroupOffsetProperty, value);
        }

        public static Thickness GetItemsMargin(DependencyObject obj)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }

            return (Thickness)obj.GetValue(ItemsMarginProperty);
        }

        public static void SetItemsMargin(DependencyObject obj, Thickness value)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }

            obj.SetValue(ItemsMarginProperty, value);
		}

        public bool UseGroupItemHeight
        {
            get { return (bool)GetValue(UseGroupItemHeightProperty); }
            set { SetValue(UseGroupItemHeightProperty, value); }
        }

		/// <summary>
		/// Height of one item, taken from ItemSize. Every height and offset calculation in this
		/// panel is a multiple of it.
		/// </summary>
		public double ItemHeight
		{
			get { return ItemSize.Height; }
		}

		public Thickness ItemsMargin
        {
            get { return GetItemsMargin(this); }
            set { SetItemsMargin(this, value); }
        }


		#endregion

        /// <summary>
        /// Header height of a group, learned once from the first realized container's
        /// PART_GroupHeader. It stays 0 until then and acts as a floor on every group height.
        /// </summary>
        double minGroupHeight = 0;
        Size groupItemDesiredSize;
        /// <summary>
        /// Difference between the panel width and an items panel's actual width, captured once in
        /// ArrangeOverride. It reads as 0 until then.
        /// </summary>
        double? itemsPanelIndent = null;
        double ItemsPanelIndent
        {
            get {
                return itemsPanelIndent ?? 0;
            }
        }
        /// <summary>
        /// Container height minus its items panel height, refreshed for each realized container.
        /// The non-indented selection geometry reads it as the header offset.
        /// </summary>
        double? headerPanelHeight = null;

		#region Layout

        /// <summary>
        /// Computes the scroll extent from group counts and realizes the visible containers. It
        /// then publishes viewport and extent changes to the scroll owner before reapplying the
        /// offset.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
		{
			Trace.Assert(this.ScrollOwner != null,
				"You must set ScrollViewer.CanContentScroll=\"True\" on the ItemsControl!");

			// Only allow nice layoutPerformance
			if (availableSize.Height == Double.PositiveInfinity)
			{
				// An unbounded height would make every group visible and defeat virtualization, so
				// the last rendered height is used as the viewport.
				availableSize.Height = this.RenderSize.Height;
			}

			double newExtentHeight = 0;

            ItemsControl itemsOwner = this.ItemsOwner;
            // The items are measured only when the owner has grouping.
            if (itemsOwner != null && itemsOwner.Items.Groups != null)
            {
                newExtentHeight = this.MeasureAllItems(itemsOwner.Items, availableSize);
            }
            else
            {
                // Without grouping nothing is measured, and the panel reports a zero size and a
                // zero viewport.
                availableSize = new Size(0, 0);
            }

            // The scroll owner is told about changes only when the viewport or extent actually
            // differs, which avoids extra scroll-info invalidations.
            if (availableSize.Width != ViewportWidth || availableSize.Height != ViewportHeight)
            {
                ViewportWidth = availableSize.Width;
                ViewportHeight = availableSize.Height;
                InvalidateScrollInfo();
            }


			this.ExtentWidth = availableSize.Width;

            if (newExtentHeight != this.ExtentHeight)
            {
                this.ExtentHeight = newExtentHeight;
                this.InvalidateScrollInfo();
            }

			// While zooming, the anchor item captured in OnIsZoomingChanged is kept in view on
			// every measure pass.
			if (zoomingItemIndex != -1)
			{
				ScrollZoomingItemToView(zoomingItemIndex);
			}

			// Re-applies the current offset through the setter now that the extent may have
			// changed.
			this.SetVerticalOffset(this.VerticalOffset);
            this.SetScrollBarVisibility(availableSize.Height);

			return availableSize;
		}

		/// <summary>
		/// Loops until the realized containers match the measured group layout. A pass repeats when
		/// the first header height becomes known, because that changes group heights, or when the
		/// offset had to be clamped to the new extent.
		/// </summary>
		private double MeasureAllItems(ICollectionView items, Size availableSize)
		{
			double extentHeight = 0;

			int groupCount = items.Groups.Count;

			MeasurementData measurements; 
			do
			{
				measurements = this.MeasureGroupPanels(items.Groups, groupCount, availableSize);
				extentHeight = measurements.TotalHeight;
            } while (!this.CreateVisualsForVisibleItems(groupCount, availableSize, measurements)
                || this.UpdateVerticalScrollOffset(availableSize, extentHeight));

            // Hands the visible group range to the base cleanup so containers outside it can be
            // released.
            base.CleanUpItems(measurements.FirstVisibleGroupIndex, measurements.LastVisibleGroupIndex);

			return extentHeight;
        }

        /// <summary>
        /// Clamps the offset when the content shrank below it. For example, an extent of 1000 and a
        /// viewport of 400 give a maximum of 600, so an offset of 700 becomes 600, and true forces
        /// another measure pass.
        /// </summary>
        private bool UpdateVerticalScrollOffset(Size availableSize, double newExtentHeight)
		{
			double maximumOffset = newExtentHeight - availableSize.Height;
	
			if (newExtentHeight > availableSize.Height && this.VerticalOffset > maximumOffset)
			{
				this.SetVerticalOffset(maximumOffset);
				return true;
			}
			return false;
        }

        /// <summary>
        /// Realizes and positions containers for the visible range. It returns false only when the
        /// header height was just discovered, which tells the caller to remeasure with the new
        /// minimum group height.
        /// </summary>
        private bool CreateVisualsForVisibleItems(int groupCount, Size availableSize, MeasurementData measurementData)
        {
            // No visible group (index -1) means there is nothing to realize, which counts as done.
            if (measurementData.FirstVisibleGroupIndex < 0 || measurementData.FirstVisibleGroupIndex >= groupCount)
            {
                return true;
            }

            IItemContainerGenerator generator = this.ItemContainerGenerator;

            GeneratorPosition startPosition = generator.GeneratorPositionFromIndex(measurementData.FirstVisibleGroupIndex);
            // An Offset of 0 means the generator position points at an already realized child at
            // Index. Otherwise the new container goes after it, at Index + 1.
            int childIndex = (startPosition.Offset == 0) ? startPosition.Index : startPosition.Index + 1;
            using (generator.StartAt(startPosition, GeneratorDirection.Forward, true))
            {
                for (int groupIndex = measurementData.FirstVisibleGroupIndex;
                    groupIndex <= measurementData.LastVisibleGroupIndex; ++groupIndex, ++childIndex)
                {
                    bool newlyRealized;
                    GroupItem container = (GroupItem)generator.GenerateNext(out newlyRealized);
                    if (container == null)
                    {
                        return true;
                    }

                    if (newlyRealized)
                    {
                        this.InsertNewContainer(childIndex, container);
                        // The container is measured with unbounded height so it sizes itself to
                        // its header and all its items.
                        container.Measure(new Size(availableSize.Width, double.PositiveInfinity));
                    }

                    VirtualizingGroupingItemsPanel itemsPanel = VirtualizingGroupingItemsPanel.GetGroupingItemsPanel(container);
                    // The header share is whatever height the container needs beyond its items
                    // panel.
                    this.headerPanelHeight = container.DesiredSize.Height - (itemsPanel != null ? itemsPanel.DesiredSize.Height : 0);
                    this.groupItemDesiredSize = container.DesiredSize;

                    if (itemsPanel != null)
                    {
                        // The inner items panel virtualizes against the same viewport, shifted by
                        // where this group starts relative to the scrolled view. The container is
                        // then measured again so these values take effect.
                        itemsPanel.ViewportHeight = availableSize.Height;
                        itemsPanel.VerticalOffset = measurementData.VisibleGroupOffset - this.AnimatedVerticalOffset;
                        itemsPanel.HeaderPanelHeight = this.ItemsMargin.Top;

                        container.Measure(new Size(availableSize.Width, double.PositiveInfinity));
                    }

                    // The first realized container supplies the header height. Returning false
                    // here makes MeasureAllItems redo the height sums with that minimum.
                    if (this.minGroupHeight == 0)
                    {
                        var itemsTemplatePanel = (FrameworkElement)VisualTreeHelper.GetChild(container, 0);
                        FrameworkElement header = (FrameworkElement)itemsTemplatePanel.FindName("PART_GroupHeader");
                        minGroupHeight = header.DesiredSize.Height;
                        if (minGroupHeight > 0)
                        {
                            return false;
                        }
                    }

                    // Stores the on-screen top for arrange. The running offset then advances by
                    // the container's real desired height, not the estimate.
                    SetVerticalGroupOffset(container, measurementData.VisibleGroupOffset - this.AnimatedVerticalOffset);
                    measurementData.VisibleGroupOffset += container.DesiredSize.Height;
                }
            }

            return true;
        }

        /// <summary>
        /// Sums the estimated heights of all non-empty groups. It marks the first and last group
        /// that overlap the viewport widened by two item heights on each side.
        /// </summary>
        private MeasurementData MeasureGroupPanels(IList groups, int groupCount, Size availableSize)
		{
			MeasurementData result = new MeasurementData()
				{ 
					TotalHeight = 0.0, 
					FirstVisibleGroupIndex = -1, 
					LastVisibleGroupIndex = 0,
					VisibleGroupOffset = 0
				};

			double itemOffset = 0.0;
			double viewportStart = this.AnimatedVerticalOffset;
			double viewportEnd = this.AnimatedVerticalOffset + availableSize.Height;

			for (int i = 0; i < groupCount; i++)
			{
				CollectionViewGroup group = (CollectionViewGroup)groups[i];
				// Empty groups add no height and can never be visible.
				if (group.ItemCount == 0)
				{
					continue;
				}

                double groupHeight = this.CalculateGroupHeight(group.ItemCount);

                // With ItemHeight 50 and a viewport from 600 to 1000, a group spanning 480 to 520
                // counts because it ends after 500. A group starting at 1090 counts because it
                // starts before 1100.
                if ((itemOffset + groupHeight > (viewportStart - this.ItemHeight * 2)) &&
					(itemOffset < (viewportEnd + this.ItemHeight * 2)))
				{
					if (result.FirstVisibleGroupIndex == -1)
					{
						result.FirstVisibleGroupIndex = i;
						// VisibleGroupOffset is the layout top of the first visible group, from
						// which CreateVisualsForVisibleItems walks down.
						result.VisibleGroupOffset = itemOffset;
					}

					result.LastVisibleGroupIndex = i;
				}

                itemOffset += groupHeight;
			}

			result.TotalHeight = itemOffset;
			return result;
		}

		/// <summary>
		/// Places each container at its stored offset, across the full width and at its desired
		/// height.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			foreach (ContentControl container in this.InternalChildren)
			{
                double h = container.DesiredSize.Height;
                double y = GetVerticalGroupOffset(container);

				container.Arrange(new Rect(0, y, finalSize.Width , h));

                VirtualizingGroupingItemsPanel itemsPanel = VirtualizingGroupingItemsPanel.GetGroupingItemsPanel(container);
                // The indent is taken once, from the first items panel that has a width. A new
                // measure then lets the selection geometry use it.
                if (!itemsPanelIndent.HasValue && itemsPanel != null && itemsPanel.ActualWidth > 0)
                {
                    itemsPanelIndent = finalSize.Width - itemsPanel.ActualWidth;
                    this.InvalidateMeasure();
                }
			}

			return finalSize;
		}

		/// <summary>
		/// Debug-only check that a container's actual height is within 1 unit of
		/// CalculateGroupHeight. Warnings are posted through the application dispatcher rather than
		/// traced inline.
		/// </summary>
		[Conditional("DEBUG")]
        private void VerifyLayout(ContentControl group)
		{
			// Kind of paranoid...
			Application application = Application.Current;
			if (application == null) { return; }

			Dispatcher dispatcher = application.Dispatcher;
			if (dispatcher == null)	{ return; }

			string typeName = GetType().Name;
			string messageFormat = typeName + ".VerifyLayout(): {0}";
			
			if (group == null)
			{
				dispatcher.BeginInvoke((Action)(() => Trace.TraceWarning(messageFormat,
					"No group defined. Layout does not match calculation! Scrolling will be broken!")));

				return;
			}

			// Check whether total height of group is correct
            double h = this.CalculateGroupHeight(((CollectionViewGroup)group.Content).ItemCount);
            if (Math.Abs(group.ActualHeight - h) > 1.0)
            {
                dispatcher.BeginInvoke((Action)(() => Trace.TraceWarning(messageFormat,
                    "Group height different. Layout does not match calculation! Scrolling will be broken!")));

                return;
            }
		}

		#endregion


		#region Keyboard navigation

		/// <summary>
		/// Turns a flat item index into a layout offset by walking the groups. It scrolls only if
		/// the item is above the view or within one item height of its bottom edge.
		/// </summary>
		protected override void BringIndexIntoView(int index)
		{
			base.BringIndexIntoView(index);

			if (index < 0)
			{
				return;
			}

			ReadOnlyObservableCollection<object> groups = base.ItemsOwner.Items.Groups;

			if (groups.IsNullOrEmpty())
			{
				return;
			}

			// Calculate the gropu items offset.
			double groupsOffset = 0;
            // Example with groups of 3 and 5 items, ItemHeight 50, margins 10/20 and index 4: the
            // first group adds 180 and leaves index 1, and the second adds 50 + 10, giving 240.
            foreach (CollectionViewGroup group in groups)
            {
                if (group.ItemCount <= index)
                {
                    index -= group.ItemCount;
                    groupsOffset += this.CalculateGroupHeight(group.ItemCount);
                }
                else
                {
                    groupsOffset += this.ItemHeight * index + this.ItemsMargin.Top;
                    break;
                }
            }

			if (groupsOffset < this.VerticalOffset)
			{
				// Scrolling up leaves the item 10 units below the top of the view.
				this.SetVerticalOffset(groupsOffset - 10);
			}
			else if (groupsOffset >= this.VerticalOffset + this.ActualHeight - this.ItemHeight)
			{
				// Scrolling down leaves the item's top two item heights above the bottom edge.
				this.SetVerticalOffset(groupsOffset + 2*this.ItemHeight - this.ActualHeight);
			}
		}

        /// <summary>
        /// Maps navigation keys to a flat item index. Arrow keys move by one. Paging moves by the
        /// number of whole item heights that fit in the owner, so 430 / 50 gives 8. Any other key
        /// throws.
        /// </summary>
        protected override int GetTargetIndexForKeyNavigation(Key key)
        {
            int focusedIndex = this.FocusedItemIndex;

            switch (key)
            {
                case Key.Left:
                case Key.Up:
                    // No need to extend this treatment to care for groups and offsets.
                    // Also there is no difference on how to "go on the left": one item or one line more.
                    return focusedIndex - 1;

                case Key.Right:
                case Key.Down:
                    // No need to extend this treatment to care for groups and offsets
                    // Also there is no difference on how to "go on the right": one item or one line more.
                    return focusedIndex + 1;

                case Key.PageUp:
                    // We want to move about one screen width up, so get what is one screen width
                    return this.GetTargetIndexForUp(focusedIndex, (int)(this.ItemsOwner.ActualHeight / this.ItemSize.Height));

                case Key.PageDown:
                    // We want to move about one screen width down, so get what is one screen width
                    return this.GetTargetIndexForDown(focusedIndex, (int)(this.ItemsOwner.ActualHeight / this.ItemSize.Height));

                default:
                    throw new InvalidOperationException("Unsupported key");
            }
        }

        /// <summary>
		/// Calculates the target item index when the user demands 'up' which calls also for line navigation.
		/// </summary>
		/// <param name="focusedIndex">Currently focused index in item panel.</param>
		/// <param name="itemsToMove">Items/Lines to move up.</param>
		private int GetTargetIndexForUp(int focusedIndex, int itemsToMove)
		{
			ItemGroupInfo sourceGroup = this.GetItemGroupInfo(focusedIndex, 1);

			if (sourceGroup.GroupIndex < 0)
			{
				// Somehow there was no data group found. This is the case of not properly handling
				// data groups. We do not take any other esoteric way here.
				return focusedIndex;
			}

			// The move stays inside the current group when at least that many items precede the
			// focused one.
			if (sourceGroup.ItemIndexInGroup >= itemsToMove)
			{
				return focusedIndex - itemsToMove;
			}
			
			// The index target is before or at at the beginning of the current group: Go to previous data item.
			focusedIndex -= sourceGroup.ItemIndexInGroup + 1;
			if (focusedIndex >= 0)
			{
				// Check for the assumed next upper group.
				ItemGroupInfo targetGroup = this.GetItemGroupInfo(focusedIndex, 1);
				if (targetGroup.GroupIndex < 0)
				{
					// Somehow there was no data group found. This is the case of not properly handling
					// data groups. We do not take any other esoteric way here.
					return focusedIndex;
				}

				// Return the first item index of the target group.
				return targetGroup.FirstItemIndexInGroup;
			}

			// Focus was in the first group, so the top item is the target.
			return 0;
		}

		/// <summary>
		/// Calculates the target item index when the user demands 'down' which calls also for line navigation.
		/// </summary>
		/// <param name="focusedIndex">Currently focused index in item panel.</param>
		/// <param name="itemsToMove">Items/Lines to move down.</param>
		private int GetTargetIndexForDown(int focusedIndex, int itemsToMove)
		{
			ItemGroupInfo sourceGroup = this.GetItemGroupInfo(focusedIndex, 1);

			if (sourceGroup.GroupIndex < 0)
			{
				// Somehow there was no data group found. This is the case of not properly handling
				// data groups. We do not take any other esoteric way here.
				return focusedIndex;
			}

			// Example for a group starting at 10 with 5 items and focus on 12: moving 2 stays
			// inside (4 < 5) and gives 14. Moving 4 does not, so the result is 15, the first index
			// after this group.
			if (sourceGroup.ItemIndexInGroup + itemsToMove < sourceGroup.ItemsInGroup)
			{
				return focusedIndex + itemsToMove;
			}

			return sourceGroup.FirstItemIndexInGroup + sourceGroup.ItemsInGroup;
		}

		#endregion

        /// <summary>
        /// Estimated group height is items times ItemHeight plus the top and bottom margins, never
        /// below the header height. With 50, 10 and 20, three items give 180 and an empty group
        /// gives 30.
        /// </summary>
        double CalculateGroupHeight(int itemsCount)
        {
            return Math.Max(this.ItemHeight * itemsCount + this.ItemsMargin.Top + this.ItemsMargin.Bottom, minGroupHeight);
        }

        /// <summary>
        /// Result of one height pass. FirstVisibleGroupIndex stays -1 when no group overlaps the
        /// viewport, and VisibleGroupOffset is advanced per container during realization.
        /// </summary>
        struct MeasurementData
        {
            public double TotalHeight;
            public int FirstVisibleGroupIndex;
            public int LastVisibleGroupIndex;
            public double VisibleGroupOffset;
        }
		#region Zooming

		/// <summary>
		/// Item to keep in view while zooming; -1 when not zooming or when no anchor was found.
		/// </summary>
		int zoomingItemIndex = -1;

		protected override void OnIsZoomingChanged()
		{
			base.OnIsZoomingChanged();

			// The anchor is chosen once, when zooming starts, from the view as it is at that
			// moment.
			zoomingItemIndex = this.IsZooming ? GetZoomItemIndex() : -1;
		}

		/// <summary>
		/// Scans the groups that overlap the current viewport. It returns the index of a visible
		/// selected item if there is one, else the first visible item, else -1.
		/// </summary>
		private int GetZoomItemIndex()
		{
			ReadOnlyObservableCollection<object> groups = base.ItemsOwner.Items.Groups;
			if (groups.IsNullOrEmpty())
			{
				return -1;
			}

			double itemOffset = 0.0;
			double viewportStart = this.VerticalOffset;
			int currentIndex = 0;
			int toAddSelectedItemIndex = -1;
			int firstViewIndex = -1;
			IList selectedItems = this.ItemsOwner.SelectedItems;

			for (int i = 0; i < groups.Count; ++i)
			{
				if (itemOffset >= viewportStart + this.ViewportHeight)
				{
					break;
				}

                CollectionViewGroup group = groups[i] as CollectionViewGroup;
                double groupHeight = CalculateGroupHeight(group.ItemCount);
				if (itemOffset + groupHeight > viewportStart)
				{
					double groupItemsHeight = this.ItemHeight * group.ItemCount;
					if (itemOffset + this.ItemsMargin.Top + groupItemsHeight > viewportStart)
					{
						if (itemOffset + this.ItemsMargin.Top >= viewportStart + this.ViewportHeight)
						{
							break;
						}

						// Visible item range in this group, rounded to the nearest item. With
						// offset 180, top margin 10, a viewport from 260 to 660 and ItemHeight 50,
						// first is floor(70/50 + 0.5) = 1 and last is floor(470/50 + 0.5) = 9,
						// capped at the item count.
						int firstIndex = (int)Math.Floor(Math.Max(0, viewportStart - (itemOffset + this.ItemsMargin.Top)) / this.ItemHeight + 0.5);
						if (firstIndex < group.ItemCount)
						{
							int lastIndex = Math.Min(group.ItemCount, (int)Math.Floor((viewportStart + this.ViewportHeight - (itemOffset + this.ItemsMargin.Top)) / this.ItemHeight + 0.5));

							if (firstViewIndex == -1)
							{
								firstViewIndex = currentIndex + firstIndex;

								// With nothing selected, the first visible item is the answer and
								// scanning stops.
								if (selectedItems.Count == 0)
								{
									break;
								}
							}

							// Only this inner scan stops at a hit, so a later visible group can
							// overwrite toAddSelectedItemIndex with its own selected item.
							while (firstIndex < lastIndex)
							{
								if (selectedItems.Contains(group.Items[firstIndex]))
								{
									toAddSelectedItemIndex = currentIndex + firstIndex;
									break;
								}

								++firstIndex;
							}
						}
					}
				}

                itemOffset += groupHeight; 
				currentIndex += group.ItemCount;
			}

			if (toAddSelectedItemIndex >= 0)
			{
				return toAddSelectedItemIndex;
			}

			return firstViewIndex;
		}

		/// <summary>
		/// Uses the same index-to-offset walk as BringIndexIntoView but always scrolls so the item
		/// sits 10 units below the top.
		/// </summary>
		private void ScrollZoomingItemToView(int index)
		{
			if (index < 0)
			{
				return;
			}

			ReadOnlyObservableCollection<object> groups = base.ItemsOwner.Items.Groups;

			if (groups.IsNullOrEmpty())
			{
				return;
			}

			double groupsOffset = 0;
			foreach (CollectionViewGroup group in groups)
			{
				if (group.ItemCount <= index)
				{
					index -= group.ItemCount;
                    groupsOffset += CalculateGroupHeight(group.ItemCount);
				}
				else
				{
					groupsOffset += this.ItemHeight * index + this.ItemsMargin.Top;
					break;
                }
            }

			this.SetVerticalOffset(groupsOffset - 10);
		}

		#endregion

        /// <summary>
        /// Read from the item size attached to this panel through VirtualizingGroupingItemsPanel.
        /// </summary>
        protected override Size ItemSize
		{
			get { return VirtualizingGroupingItemsPanel.GetItemSize(this); }
		}

        protected override double MouseWheelLineFactor
        {
            get { return 4.0; }
        }

        #region Selection
        /// <summary>
        /// Applies a rubber-band change by visiting the items whose rectangles fall in groups
        /// touching the new or old selection rectangle. Only items whose coverage differs between
        /// the two rectangles are toggled. Returns whether SelectedItems changed.
        /// </summary>
        protected override bool UpdateSelection(Rect newRectangle, Rect oldRectangle)
		{
            bool changed = false;

			ListBox owner = base.ItemsOwner;

            // collection is empty -- bail out
            if (owner == null || owner.Items == null || owner.Items.IsEmpty)
				return changed;

			// Lists without grouping are rejected because item positions come from the group
			// layout.
			if (owner.Items.Groups == null)
				throw new InvalidOperationException("Only grouping list is supported");

			// invariants
			Size itemSize = this.ItemSize;
        	Thickness itemMargin = VirtualizingGroupingItemsPanel.GetItemMargin(this);

        	// An unbounded or undefined item width falls back to the panel width.
        	if (DoubleExtensions.IsInfinityOrNaN(itemSize.Width))
				itemSize.Width = ActualWidth;

			double y = 0.0;

			for (int i = 0, count = owner.Items.Groups.Count; i < count; i++)
			{
				CollectionViewGroup group = (CollectionViewGroup)owner.Items.Groups[i];
				int itemsInGroup = group.Items.Count;

				// ignore empty group
				if (itemsInGroup < 1)
					continue;

				// calculate group size
        		Size extent = VirtualizingGroupingItemsPanel.CalculateExtent(ActualWidth - ItemsPanelIndent, itemSize, itemsInGroup);
        		int elementsPerRow = VirtualizingGroupingItemsPanel.CalculateItemsPerRow(extent.Width, itemSize);

                double groupX = 0;
                double groupY = 0;
                double groupHeight = 0;
                if (UseGroupItemHeight)
                {
                    groupX = ItemsPanelIndent - 5;
                    groupY = this.ItemsMargin.Top;
                    groupHeight = Math.Max(this.minGroupHeight, extent.Height + this.ItemsMargin.Top + this.ItemsMargin.Bottom);
                }
                else
                {
                    groupY = headerPanelHeight.Value;
                    groupHeight = groupY + extent.Height;
                }
                // y is the running top of this group. groupRect covers only its items, not the
                // header.
                Point groupPoint = new Point(groupX, y + groupY);
        		Rect groupRect = new Rect(groupPoint, extent);

				// the group rect intersects with invalid rect
				if (groupRect.IntersectsWith(newRectangle) || groupRect.IntersectsWith(oldRectangle))
				{
					// walk through all items of the group
					for (int j = 0; j < itemsInGroup; j++)
					{
						// calculate individual item rect 
						int column = j / elementsPerRow;
						// j / elementsPerRow counts lines down and j % elementsPerRow gives the
						// place within a line. With 4 per row, item 6 is two widths right and one
						// height down.
						int row = j % elementsPerRow;

						Point pointItem = groupPoint;
						pointItem.Offset(row * itemSize.Width, column * itemSize.Height);

						Rect rectItem = new Rect(pointItem, itemSize);
						// w/o margins
						rectItem.X += itemMargin.Left;
						// Item rectangles are shrunk by the item margin so dragging over the gaps
						// between items selects nothing.
						rectItem.Y += itemMargin.Top;
						rectItem.Width -= itemMargin.Left + itemMargin.Right;
						rectItem.Height -= itemMargin.Top + itemMargin.Bottom;

						// add/remove item from selection
						bool isSelectedByNew = rectItem.IntersectsWith(newRectangle);
						bool isSelectedByOld = rectItem.IntersectsWith(oldRectangle);

						// Items covered by both rectangles or by neither keep their state, so a
						// drag only touches items along its changing edge.
						if (isSelectedByNew != isSelectedByOld)
						{
							object item = group.Items[j];

							if (isSelectedByNew)
							{
								if (!owner.SelectedItems.Contains(item))
								{
									owner.SelectedItems.Add(item);
									changed = true;
								}
							}
							else
							{
								if (owner.SelectedItems.Contains(item))
								{
									owner.SelectedItems.Remove(item);
									changed = true;
								}
							}
						}
					}
				}

				// move to next group
				y += groupHeight;
			}

			return changed;
		}
        #endregion
    }
}
