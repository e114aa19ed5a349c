/*
 * Lays out one CalendarItem per NavigationCalendarYear as a vertical stack, and slides the stack
 * so the month of the centered item sits at the panel's vertical middle. The children are rebuilt
 * from the data context's year collection whenever the data context or that collection changes, so
 * child indexes match year indexes. MeasureOverride tells the centered year item and its nearest
 * neighbours how many months to show, and ArrangeOverride stacks the other items above and below
 * the centered one. Changing CenteredCalendarItem, or running the scroll commands, animates
 * DistanceMultiplier from 1 to 0, and each frame lays the items out again between their current
 * and target positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Ellemex.Library.Extensions;
using Ellemex.Library.Extensions.Enums;
using Elnolin.Sdk.GroupingList;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Helper;
using System.Windows.Automation.Peers;

namespace Elnolin.Sdk.Controls
{
    /// <summary>
    /// ArrangeOverride casts every child to CalendarItem, so the panel expects only the
    /// CalendarItem children that UpdateVisualChildList creates.
    /// </summary>
    public class CalendarControl : Panel
    {
        /// <summary>
        /// Number of months in one group
        /// </summary>
        public int NumberOfMonthsPerGroup { get; set; }

        /// <summary>
        /// A single DoubleAnimation is reused by StartAnimation. Its duration is set for each run,
        /// and its easing is set for month changes. Beginning it again replaces any run still in
        /// progress.
        /// </summary>
        private DoubleAnimation animation;
        
        /// <summary>
        /// Calendar context
        /// </summary>
        private NavigationCalendar calendarControl;

        /// <summary>
        /// The default of 0 places the centered item at its target position, and at 1
        /// ArrangeOverride keeps the item at its current visual offset. AffectsMeasure makes every
        /// animated change run measure and arrange again.
        /// </summary>
        public static readonly DependencyProperty DistanceMultiplierProperty =
            DependencyProperty.Register("DistanceMultiplier",
            typeof(double), typeof(CalendarControl),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// Age distance multiplier
        /// </summary>
        public double DistanceMultiplier
        {
            get { return (double)GetValue(DistanceMultiplierProperty); }
            set { SetValue(DistanceMultiplierProperty, value); }
        }

        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register("ItemTemplate",
            typeof(DataTemplate), typeof(CalendarControl));

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        /// <summary>
        /// Each change clears any year scroll in progress and may start the centering animation.
        /// </summary>
        public static readonly DependencyProperty CenteredCalendarItemProperty =
            DependencyProperty.Register("CenteredCalendarItem",
            typeof(CompoundIndex), typeof(CalendarControl),
            new UIPropertyMetadata(CenteredCalendarItemChanged));

        public CompoundIndex CenteredCalendarItem
        {
            get { return (CompoundIndex)GetValue(CenteredCalendarItemProperty); }
            set { SetValue(CenteredCalendarItemProperty, value); }
        }
        
        /// <summary>
        /// The group at GroupIndex supplies a date from its header, and the year with that date's
        /// Year is looked up in NavigationCalendarYears. Returns null when the data context is not
        /// a NavigationCalendar, when there are no groups, when GroupIndex is -1 or past the last
        /// group, or when no year matches. SingleOrDefault throws if several years match.
        /// </summary>
        public NavigationCalendarYear CenteredNavigationCalendarYear
        {
            get
            {
                NavigationCalendar source = this.DataContext as NavigationCalendar;
                if (null == source)
                {
                    return null;
                }
                if (0 == source.ItemsSource.Groups.Count)
                {
                    return null;
                }
                if (-1 == this.CenteredCalendarItem.GroupIndex)
                {
                    return null;
                }
                if (this.CenteredCalendarItem.GroupIndex >= source.ItemsSource.Groups.Count)
                {
                    return null;
                }

                DateBasedGroupName groupName =
                    source.ItemsSource.Groups[this.CenteredCalendarItem.GroupIndex].Header as DateBasedGroupName;
                return source.NavigationCalendarYears.SingleOrDefault(year => year.Year == groupName.Date.Year);
            }
        }

        /// <summary>
        /// Uses the same checks as CenteredNavigationCalendarYear, but returns the month (1 to 12)
        /// of the group header's date.
        /// </summary>
        public int? CenteredNavigationCalendarMonth
        {
            get
            {
                NavigationCalendar source = this.DataContext as NavigationCalendar;
                if (null == source)
                {
                    return null;
                }
                if (0 == source.ItemsSource.Groups.Count)
                {
                    return null;
                }
                if (-1 == this.CenteredCalendarItem.GroupIndex)
                {
                    return null;
                }
                if (this.CenteredCalendarItem.GroupIndex >= source.ItemsSource.Groups.Count)
                {
                    return null;
                }

                DateBasedGroupName groupName =
                    source.ItemsSource.Groups[this.CenteredCalendarItem.GroupIndex].Header as DateBasedGroupName;
                return groupName.Date.Month;
            }
        }

        /// <summary>
        /// Stored year, which should be shown centered during scrolling. 
        /// </summary>
        private int? ScrolledToYear { get; set; }

        public CalendarControl()
        {
            this.animation = new DoubleAnimation();
            // Items stacked above and below the centered one can lie outside the panel, and
            // clipping hides those parts.
            this.ClipToBounds = true;
            this.Loaded += this.self_Loaded;
            this.DataContextChanged += this.self_DataContextChanged;
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            // Unloaded is subscribed only once the control has been loaded.
            this.Unloaded += this.self_Unloaded;
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches every handler, including Loaded and DataContextChanged, and drops the
            // calendar subscription. After unload the control no longer follows data context
            // changes.
            this.Loaded -= this.self_Loaded;
            this.Unloaded -= this.self_Unloaded;
            this.DataContextChanged -= this.self_DataContextChanged;

            if (null != this.calendarControl)
            {
                this.calendarControl.NavigationCalendarYears.CollectionChanged -= this.source_CollectionChanged;
                this.calendarControl = null;
            }
        }

        private void source_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.UpdateVisualChildList();
        }

        private void self_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Moves the CollectionChanged subscription from the previous calendar to the new one
            // before the children are rebuilt. A data context that is not a NavigationCalendar
            // leaves no subscription.
            if (null != this.calendarControl)
            {
                this.calendarControl.NavigationCalendarYears.CollectionChanged -= this.source_CollectionChanged;
            }
            this.calendarControl = e.NewValue as NavigationCalendar;
            if(null != this.calendarControl)
            {
                this.calendarControl.NavigationCalendarYears.CollectionChanged += this.source_CollectionChanged;
            }

            this.UpdateVisualChildList();
        }

        private static void CenteredCalendarItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            CalendarControl control = sender as CalendarControl;
            (sender as CalendarControl).ScrolledToYear = null;
            // ScrolledToYear was cleared just above, so StartAnimation takes the month-change path
            // with its checks for skipping the run.
            control.StartAnimation();
        }

        private void UpdateVisualChildList()
        {
            // Children are rebuilt in the order of NavigationCalendarYears, which lets YearToIndex
            // results serve as child indexes. A non-null DataContext that is not a
            // NavigationCalendar throws InvalidCastException at the cast below.
            this.InternalChildren.Clear();
            if (null != this.DataContext)
            {
                NavigationCalendar calendar = (NavigationCalendar)this.DataContext;
                foreach (NavigationCalendarYear model in calendar.NavigationCalendarYears)
                {
                    var child = new CalendarItem()
                    {
                        Visibility = Visibility.Visible,
                        DataContext = model
                    };
                    this.InternalChildren.Add(child);
                }
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (1 > this.Children.Count)
            {
                return Size.Empty;
            }

            // The centered item shows all months, and only the nearest item on each side gets a
            // partial count from VisibleMonth. Every farther item gets 0. This step is skipped
            // when no centered item or month resolves, which leaves the counts from the previous
            // pass.
            int centerdChildIndex = this.GetCenteredItem();
            if (0 <= centerdChildIndex && this.CenteredNavigationCalendarMonth != null)
            {
                ((CalendarItem)this.Children[centerdChildIndex]).VisibleMonths = int.MaxValue;
                int visibleMonth = this.VisibleMonth(true);
                for (int index = centerdChildIndex - 1; 0 <= index; index--)
                {
                    ((CalendarItem)this.Children[index]).VisibleMonths = visibleMonth;
                    visibleMonth = 0;
                }
                visibleMonth = this.VisibleMonth(false);
                for (int index = centerdChildIndex + 1; index < this.Children.Count; index++)
                {
                    ((CalendarItem)this.Children[index]).VisibleMonths = visibleMonth;
                    visibleMonth = 0;
                }
            }

            foreach (UIElement child in this.Children)
            {
                // An infinite size lets each item report its full natural height, and
                // ArrangeOverride uses those heights to stack the items.
                child.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
            }

            return availableSize.IsInfiniteArea() ? Size.Empty : availableSize;
        }

        /// <summary>
        /// Get number of visible months
        /// </summary>
        private int VisibleMonth(bool forPrevItems)
        {
            // Fills calendarControl from the data context if DataContextChanged has not already
            // done so.
            if (this.calendarControl == null)
            {
                this.calendarControl = this.DataContext as NavigationCalendar;
            }

            bool isNavigationDescending = this.calendarControl != null &&
                this.calendarControl.SortingMode == CalendarSortingMode.Descending;

            // Previous items in descending order, or next items in ascending order, get ceil(month
            // / NumberOfMonthsPerGroup), and the other side gets that value minus 7. Example:
            // month 5 with 3 per group gives ceil(1.67) = 2, or -5. This is only called while
            // CenteredNavigationCalendarMonth has a value.
            if ((forPrevItems && isNavigationDescending) || (!forPrevItems && !isNavigationDescending))
            {
                return (int)Math.Ceiling((double)this.CenteredNavigationCalendarMonth / (double)this.NumberOfMonthsPerGroup);
            }

            return -7 + (int)Math.Ceiling((double)this.CenteredNavigationCalendarMonth / (double)this.NumberOfMonthsPerGroup);
        }

        private int GetCenteredItem()
        {
            // A year scroll in progress (ScrolledToYear) wins over the centered item's year. The
            // chosen year is mapped to its index, and -1 comes back when neither year resolves or
            // the index is outside the current children.
            int centeredChildIndex = -1;
            if (null != this.ScrolledToYear)
            {
                centeredChildIndex = this.YearToIndex((int)this.ScrolledToYear);
            }

            if (0 > centeredChildIndex)
            {
                NavigationCalendarYear year = this.CenteredNavigationCalendarYear;
                if (null != year)
                {
                    centeredChildIndex = this.YearToIndex(year.Year);
                }
            }

            if (0 > centeredChildIndex || this.Children.Count <= centeredChildIndex)
            {
                return -1;
            }

            return centeredChildIndex;
        }

        /// <summary>
        /// Finds where the centered month lies inside its year item, and returns the origin that
        /// puts that spot at half the panel height. The item height, less the 26 label and the -10
        /// padding, is split into twelfths, and a missing month counts as month 1.
        /// </summary>
        private Point CalculateCenteredChildOrigin(double totalHeight, double totalHeightOfYearBox)
        {
            double labelHeight = 26;
            double padding = -10;

            NavigationCalendar dataContext = this.DataContext as NavigationCalendar;
            double yOrigin;

            if (dataContext.SortingMode == CalendarSortingMode.Ascending)
            {
                // Ascending example: month 5 with 3 per group gives 4, which snaps down to 3. For
                // an item 386 high, yOrigin is 26 + 370 * 3 / 12 = 118.5, so in a panel 400 high
                // the origin Y is 200 - 118.5 = 81.5.
                int iPerspective = (CenteredNavigationCalendarMonth ?? 1) - 1;
                if (this.NumberOfMonthsPerGroup > 1)
                {
                    iPerspective = iPerspective - (iPerspective % this.NumberOfMonthsPerGroup);
                }
                yOrigin = labelHeight + (totalHeightOfYearBox - labelHeight - padding) * iPerspective / 12.0;
            }
            else if (dataContext.SortingMode == CalendarSortingMode.Descending)
            {
                int centerMonth = CenteredNavigationCalendarMonth ?? 1;
                int iPerspective = 12 - centerMonth;
                if (this.NumberOfMonthsPerGroup > 1)
                {
                    // Snaps to the last month of the group, which is shown first. Example: month 5
                    // with 3 per group is in the group for months 4 to 6, which gives 12 - 6 = 6.
                    iPerspective = 12 - Math.Min(12, ((centerMonth - 1) / this.NumberOfMonthsPerGroup + 1) * this.NumberOfMonthsPerGroup);
                }
                yOrigin = labelHeight + (totalHeightOfYearBox - labelHeight - padding) * iPerspective / 12.0;    
            }
            else
            {
                // Any sorting mode other than Ascending or Descending stops layout with this
                // exception.
                throw new InvalidOperationException("Unknown sorting mode!");
            }

            return new Point(0.0, totalHeight / 2.0 - yOrigin);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (0 >= this.Children.Count)
            {
                return finalSize;
            }

            int centeredChildIndex = this.GetCenteredItem();

            // With no centered item, the method returns without arranging any child.
            if (0 > centeredChildIndex)
            {
                return finalSize;
            }

            CalendarItem centeredChild = (CalendarItem)this.Children[centeredChildIndex];
            Point origin = this.CalculateCenteredChildOrigin(finalSize.Height, centeredChild.DesiredSize.Height);

            if (null != centeredChild.NullableVisualOffset)
            {
                Vector childOffset = (Vector)centeredChild.NullableVisualOffset;
                // Blends the target origin with the centered item's current offset: at 1 the item
                // stays where it is, and at 0 it reaches the target. Example: a target of 100, a
                // current offset of 40 and a multiplier of 0.5 give 100 - 60 * 0.5 = 70.
                origin.Y -= (origin.Y - childOffset.Y) * this.DistanceMultiplier;
            }

            Point arrangePoint = origin;
            // Items before the centered one are stacked upward, so each ends where the next one
            // begins.
            for (int index = centeredChildIndex - 1; 0 <= index; index--)
            {
                CalendarItem child = (CalendarItem)this.Children[index];
                arrangePoint.Y -= child.DesiredSize.Height;
                child.Arrange(new Rect(arrangePoint,
                    new Size(finalSize.Width, child.DesiredSize.Height)));
            }

            arrangePoint = origin;
            // The centered item and the items after it are stacked downward from the origin.
            for (int index = centeredChildIndex; index < this.Children.Count; index++)
            {
                CalendarItem child = (CalendarItem)this.Children[index];
                child.Arrange(new Rect(arrangePoint,
                    new Size(finalSize.Width, child.DesiredSize.Height)));
                arrangePoint.Y += child.DesiredSize.Height;
            }

            return finalSize;
        }

        #region Year Navigation

        /// <summary>
        /// Returns the position of the year in NavigationCalendarYears, or -1 when there is no
        /// NavigationCalendar data context or no matching year. SingleOrDefault throws if the year
        /// occurs twice.
        /// </summary>
        private int YearToIndex(int hostYear)
        {
            NavigationCalendar dataContext = this.DataContext as NavigationCalendar;
            if (null == dataContext)
            {
                return -1;
            }
            NavigationCalendarYear year = dataContext.NavigationCalendarYears.SingleOrDefault(
                y => y.Year == hostYear);
            if (null == year)
            {
                return -1;
            }

            return dataContext.NavigationCalendarYears.IndexOf(year);
        }

        private int NeighborYearValue(int hostYear, int shift)
        {
            int centeredChildIndex = this.YearToIndex(hostYear);

            NavigationCalendar dataContext = this.DataContext as NavigationCalendar;

            if (0 > centeredChildIndex || null == dataContext)
            {
                return -1;
            }

            // Shifts the index and clamps it to the list. Example: with three years and the host
            // at index 2, a shift of +1 gives 3, which is clamped back to 2, so the host year
            // itself comes back.
            centeredChildIndex += shift;

            if (0 > centeredChildIndex)
            {
                // this is really not supposed to happen
                centeredChildIndex = 0;
            }
            else if (dataContext.NavigationCalendarYears.Count <= centeredChildIndex)
            {
                // we're at the end, so stay at the end
                centeredChildIndex = dataContext.NavigationCalendarYears.Count - 1;
            }

            return dataContext.NavigationCalendarYears[centeredChildIndex].Year;
        }

        #endregion Year Navigation

        #region Animation

        /// <summary>
        /// Month and year that the last animation was started for, with -1 standing for none.
        /// StartAnimation compares them so it does not restart for the same target.
        /// </summary>
        private int AnimationTargetMonth { get; set; }

        private int AnimationTargetYear { get; set; }

        private void StartAnimation()
        {
            if (null == this.ScrolledToYear)
            {
                // A month-change run is skipped while DistanceMultiplier is exactly 1, or when the
                // centered month and year equal the last target.
                if ((1.0 == this.DistanceMultiplier) ||
                    ((this.AnimationTargetMonth == this.CenteredNavigationCalendarMonth.GetValueOrDefault())
                    && (this.AnimationTargetYear == (null == this.CenteredNavigationCalendarYear ? -1 : this.CenteredNavigationCalendarYear.Year))))
                {
                    // just completed scrolling
                    // or clicked inside the month currently in focus
                    return;
                }

                this.animation.Duration = TimeSpan.FromSeconds(0.5);
                this.animation.EasingFunction = new SineEase() { EasingMode = EasingMode.EaseIn };
            }
            else
            {
                // scrolling by year - no age animation
                this.animation.Duration = TimeSpan.FromSeconds(0.08);
            }
            this.AnimationTargetMonth = this.CenteredNavigationCalendarMonth ?? -1;
            this.AnimationTargetYear = null == this.CenteredNavigationCalendarYear ? -1 : this.CenteredNavigationCalendarYear.Year;
            // The run always goes from 1 to 0, so ArrangeOverride starts the centered item at its
            // current offset and moves it to the new target.
            this.animation.From = 1.0;
            this.animation.To = 0;
            this.BeginAnimation(DistanceMultiplierProperty, this.animation);
        }

        #endregion

        #region Scroll Commands

        /// <summary>
        /// A shift of -1 moves one position earlier in NavigationCalendarYears, and +1 moves one
        /// later. ScrolledToYear keeps the scroll target across repeated calls until a
        /// CenteredCalendarItem change clears it.
        /// </summary>
        private void ScrollCommand(int shift)
        {
            // remember the year we were looking at at the start of the scolling process
            if (null == this.ScrolledToYear)
            {
                // Both commands report themselves executable only while
                // CenteredNavigationCalendarYear is not null.
                this.ScrolledToYear = (int)this.CenteredNavigationCalendarYear.Year;
            }

            // scroll to the next or previous year
            int neighborYearValue = this.NeighborYearValue(
                (int)this.ScrolledToYear, shift);

            // see if we've reached the same year again
            if (this.ScrolledToYear != neighborYearValue)
            {
                // new year!
                this.ScrolledToYear = neighborYearValue;
                // At either end of the list NeighborYearValue returns the same year, so no
                // animation starts.
                this.StartAnimation();
            }
        }

        public System.Windows.Input.ICommand ScrollUpCommand
        {
            get
            {
                // A new command object is built on every read, and CanExecute is false while no
                // centered year resolves.
                return new Ellemex.Library.GenericCommand
                {
                    CanExecuteCallback = delegate(object commandParameter)
                    {
                        return null != this.CenteredNavigationCalendarYear;
                    },
                    ExecuteCallback = delegate(object commandParameter)
                    {
                        this.ScrollCommand(-1);
                    }
                };
            }
        }

        public System.Windows.Input.ICommand ScrollDownCommand
        {
            get
            {
                return new Ellemex.Library.GenericCommand
                {
                    CanExecuteCallback = delegate(object commandParameter)
                    {
                        return null != this.CenteredNavigationCalendarYear;
                    },
                    ExecuteCallback = delegate(object commandParameter)
                    {
                        this.ScrollCommand(+1);
                    }
                };
            }
        }
        
        #endregion Scroll Commands

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // Exposes the panel to UI Automation as a Pane through CustomAutomationPeer.
            return new CustomAutomationPeer(this, AutomationControlType.Pane);
        }

    }
}
