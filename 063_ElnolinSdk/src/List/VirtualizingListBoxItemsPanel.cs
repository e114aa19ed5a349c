/*
 * Abstract WPF panel base that lays out a ListBox's items and acts as its own IScrollInfo, so the
 * ScrollViewer's offsets are stored as the To values of two animations and played onto two
 * animated offset properties that drive measure. The owning ListBox is watched through weak
 * listeners on its Items, its Groups collection and its Groups property, and each change schedules
 * one coalesced measure on the dispatcher. Loaded and Unloaded hook and unhook keyboard
 * navigation, empty-space mouse presses and rubber-band selection on the ScrollViewer, but only
 * when the owner allows multiple selection. Derived classes supply extent, focus movement and hit
 * selection through the abstract and virtual members.
 */
namespace Elnolin.Sdk.List
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using Ellemex.Library;
    using Ellemex.Library.Extensions;
    using Ellemex.Library.Helper;
    using Elnolin.Sdk.Controls;

    /// <summary>
    /// The logical scroll position is the target of each offset animation, while
    /// AnimatedHorizontalOffset and AnimatedVerticalOffset hold the value in flight, which layout
    /// and the selection rectangle use.
    /// </summary>
    public abstract class VirtualizingListBoxItemsPanel : Panel, IWeakEventListener, IScrollInfo, IScrollAnimation, ISelectionRectangleSupport, IVirtualizingScroll
    {
        /// <summary>
        /// With the aspect ratio below, the default ItemSize is 150 wide by 112.5 high.
        /// </summary>
        private const double DefaultZoom = 150d;

        private const double defaultAR = 0.75;

        /// <summary>
        /// Used only for scrolls of at most one viewport; longer jumps and zooming use a zero
        /// duration.
        /// </summary>
        private static readonly Duration animationDuration = TimeSpan.FromMilliseconds(300);

        /// <summary>
        /// Inherited down the tree, so setting it on a container makes every element inside it keep
        /// its own mouse presses; the panel's mouse handler returns early for such sources.
        /// </summary>
        public static readonly DependencyProperty IsTrackMouseDownProperty =
            DependencyProperty.RegisterAttached(
                "IsTrackMouseDown",
                typeof(bool),
                typeof(VirtualizingListBoxItemsPanel),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Animated by the scroll storyboard; AffectsMeasure makes each animation frame remeasure,
        /// so derived layout follows the scroll smoothly.
        /// </summary>
        public static readonly DependencyProperty AnimatedHorizontalOffsetProperty =
            DependencyProperty.RegisterAttached(
                "AnimatedHorizontalOffset",
                typeof(double),
                typeof(VirtualizingListBoxItemsPanel),
                new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsMeasure));
        public static readonly DependencyProperty AnimatedVerticalOffsetProperty =
            DependencyProperty.RegisterAttached(
                "AnimatedVerticalOffset",
                typeof(double),
                typeof(VirtualizingListBoxItemsPanel),
                new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// While true, offset changes jump instead of animating, and each change calls
        /// OnIsZoomingChanged for derived classes.
        /// </summary>
        public static readonly DependencyProperty IsZoomingProperty =
            DependencyProperty.Register(
                "IsZooming",
                typeof(bool),
                typeof(VirtualizingListBoxItemsPanel),
                new FrameworkPropertyMetadata(default(bool), (sender, e) => (sender as VirtualizingListBoxItemsPanel).OnIsZoomingChanged()));

        /// <summary>
        /// Inherited and affecting both measure and arrange; the coerce callback replaces
        /// non-positive dimensions with 1.
        /// </summary>
        public static readonly DependencyProperty ItemSizeProperty =
            DependencyProperty.Register(
                "ItemSize",
                typeof(Size),
                typeof(VirtualizingListBoxItemsPanel),
                new FrameworkPropertyMetadata(
                    new Size(DefaultZoom, DefaultZoom * defaultAR),
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.Inherits,
                    null,
                    (sender, value) => OnItemSizeCoerceValue((Size)value)));

        /// <summary>
        /// Read once, when OnLoaded first creates the SelectionRectangle; later changes do not
        /// reach an existing rectangle.
        /// </summary>
        public static readonly DependencyProperty SelectionRectangleTemplateProperty =
            DependencyProperty.Register(
                "SelectionRectangleTemplate",
                typeof(DataTemplate),
                typeof(VirtualizingListBoxItemsPanel),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Space returns true without moving focus, so it still triggers DidNavigationFinished and
        /// a measure; the other keys return false when focus could not move.
        /// </summary>
        private static readonly Dictionary<Key, Func<VirtualizingListBoxItemsPanel, bool>> NavigationMap = new Dictionary<Key, Func<VirtualizingListBoxItemsPanel, bool>>
            {
                { Key.Space, self => true },
                { Key.Up, self => self.MoveFocusUp() },
                { Key.Down, self => self.MoveFocusDown() },
                { Key.Left, self => self.MoveFocusLeft() },
                { Key.Right, self => self.MoveFocusRight() },
                { Key.PageDown, self => self.MoveFocusPageDown() },
                { Key.PageUp, self => self.MoveFocusPageUp() },
                { Key.Home, self => self.MoveFocusHome() },
                { Key.End, self => self.MoveFocusEnd() }
            };

        /// <summary>
        /// Holds both offset animations and is restarted on every offset change, even when only one
        /// axis moved.
        /// </summary>
        private readonly Storyboard scrollStoryboard = new Storyboard();

        /// <summary>
        /// Its To value is the horizontal target that HorizontalOffset reports.
        /// </summary>
        private readonly DoubleAnimation horizontalOffsetAnimation = new DoubleAnimation();

        private readonly DoubleAnimation verticalOffsetAnimation = new DoubleAnimation();

        /// <summary>
        /// Added as a child so the panel has something focusable for presses on empty space.
        /// </summary>
        private readonly Control focusProxy = new Control();

        /// <summary>
        /// Multiplies the item height or width for each wheel step; 2.0 with the default item
        /// height scrolls 225 per notch.
        /// </summary>
        private double mouseWheelLineFactor = 1.0;

        /// <summary>
        /// Scroll animation is requested here, but IsScrollAnimationEnabled turns true only in the
        /// idle callback of OnLoaded, so offsets set during the first layout jump.
        /// </summary>
        protected VirtualizingListBoxItemsPanel()
        {
            this.InternalChildren.Add(this.FocusProxy);
            this.UseScrollAnimation = true;

            this.Loaded += this.self_Loaded;
            this.Unloaded += this.self_Unloaded;
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            this.OnUnloaded();
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            this.OnLoaded();
        }

        /// <summary>
        /// Completed is removed before being added because OnInitialized already subscribes it and
        /// Loaded can fire again after an Unloaded, so the handler stays attached once. With no
        /// owner or single selection the method returns early, so no selection rectangle, input
        /// hooks or size handling are set up and IsScrollAnimationEnabled is not turned on here.
        /// </summary>
        protected virtual void OnLoaded()
        {
            this.scrollStoryboard.Completed -= this.scrollStoryboard_Completed;
            this.scrollStoryboard.Completed += this.scrollStoryboard_Completed;

            if (this.ItemsOwner == null || this.ItemsOwner.SelectionMode == SelectionMode.Single)
            {
                return;
            }

            this.SizeChanged += this.Self_SizeChanged;

            // The rectangle is created once and reused on later loads.
            if (this.SelectionRectangle == null)
            {
                this.SelectionRectangle = new SelectionRectangle();
                this.SelectionRectangle.DataTemplate = this.SelectionRectangleTemplate;
            }

            if (this.ScrollOwner != null)
            {
                this.ScrollOwner.PreviewKeyDown += this.ScrollOwner_PreviewKeyDown;
                this.ScrollOwner.PreviewMouseDown += this.ScrollOwner_PreviewMouseDown;
            }

            this.SelectionRectangle.Initialize(this);

            // ContextIdle runs after layout and input work, so the ListBox takes focus only if
            // nothing valid holds it, and animation is enabled only once the first layout is done.
            this.Dispatcher.BeginInvoke(
                DispatcherPriority.ContextIdle,
                new Action(() =>
                {
                    if (!FocusHelper.IsKeyboardFocusValid && this.ItemsOwner != null)
                    {
                        this.ItemsOwner.Focus();
                    }

                    this.IsScrollAnimationEnabled = true;
                }));

            // Recorded only on the first load, before SetScrollBarVisibility overwrites the
            // setting with Visible or Hidden; keeping the original answer lets later calls go on
            // toggling.
            if (this.ScrollOwner != null && !this.isVerticalScrollBarVisibilityAuto.HasValue)
            {
                this.isVerticalScrollBarVisibilityAuto = this.ScrollOwner.VerticalScrollBarVisibility == ScrollBarVisibility.Auto;
            }
        }

        /// <summary>
        /// Extent is recomputed first so that re-setting the current offsets clamps them to the new
        /// size.
        /// </summary>
        private void Self_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.UpdateExtentSize(this.ItemSize);

            this.SetVerticalOffset(this.VerticalOffset);
            this.SetHorizontalOffset(this.HorizontalOffset);
            // Both dimensions are compared with half of ItemSize.Width; with the default width 150
            // a resize of more than 75 in either direction schedules a remeasure.
            if (Math.Abs(e.NewSize.Width - e.PreviousSize.Width) > this.ItemSize.Width / 2
                  || Math.Abs(e.NewSize.Height - e.PreviousSize.Height) > this.ItemSize.Width / 2)
            {
                this.BeginInvalidateMeasure();
            }
        }

        /// <summary>
        /// Keys from inside any TextBoxBase are left alone so editing inside an item keeps arrows,
        /// Space and Ctrl+A.
        /// </summary>
        private void ScrollOwner_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            var ctrl = e.OriginalSource as DependencyObject;
            if (ctrl == null)
            {
                return;
            }

            var items = this.ItemsOwner.Items;
            if (items == null || items.Count == 0)
            {
                return;
            }

            if (ctrl.TryFindSelfOrAncestor<TextBoxBase>() != null)
            {
                return;
            }

            // The bitwise test accepts any combination that includes Ctrl, so Ctrl+Shift+A also
            // selects all.
            if (e.Key == Key.A && (Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                this.ItemsOwner.SelectAll();
                return;
            }

            // A mapped key is marked handled even when the move returned false, so the
            // ScrollViewer never scrolls on its own for it.
            if (NavigationMap.ContainsKey(e.Key))
            {
                if (NavigationMap[e.Key](this))
                {
                    this.DidNavigationFinished();
                    this.BeginInvalidateMeasure();
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Handles presses on empty space only; presses on items are left to the ListBox.
        /// </summary>
        private void ScrollOwner_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Built from the margins and the last measured size, using the far edges as width and
            // height; with 800 by 600 available and 10 on every side the rect is (10, 10, 790,
            // 590).
            var controlRect = new Rect(this.Margin.Left, this.Margin.Top, this._availableSize.Width - this.Margin.Right, this._availableSize.Height - this.Margin.Bottom);
            var position = e.GetPosition(this);

            if (!controlRect.Contains(position))
            {
                return;
            }

            if (GetIsTrackMouseDown((DependencyObject)e.OriginalSource))
            {
                return;
            }

            // A hit on any ListBoxItem between the point and this panel leaves the press to that
            // item.
            var ctrl = this.InputHitTest(position) as DependencyObject;
            if (ctrl != null)
            {
                if (ctrl.TryFindAncestor<ListBoxItem>(this, (item) => true) != null)
                {
                    return;
                }
            }

            var elem = e.OriginalSource as DependencyObject;

            if (elem != null)
            {
                // The original source gets a second, narrower check for items whose DataContext is
                // MatchedItemMetadata.
                if (elem.TryFindAncestor<System.Windows.Controls.ListBoxItem>(this, (item) => item.DataContext is MatchedItemMetadata) != null)
                {
                    return;
                }
            }

            // Moving focus into the panel keeps the PreviewKeyDown navigation reachable after a
            // click on empty space.
            if (!this.IsKeyboardFocusWithin)
            {
                this.focusProxy.Focus();
            }

            if (e.ChangedButton == MouseButton.Left || e.ChangedButton == MouseButton.Right)
            {
                // Without Ctrl or Shift the old selection is dropped; with either it is kept, so
                // the rubber band adds to it.
                if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == 0)
                {
                    ((ISelectionRectangleSupport)this).ClearSelection();
                }
            }

            // The position is taken relative to Content, which is the panel itself, matching the
            // viewport coordinates UpdateSelection later shifts.
            if (this.SelectionRectangle != null && e.ChangedButton == MouseButton.Left)
            {
                this.StartSelectionRectangle(e.GetPosition(this.Content));
            }

            // Reached only for empty-space presses, which are consumed so neither the ScrollViewer
            // nor the ListBox acts on them.
            e.Handled = true;
        }

        /// <summary>
        /// Clearing ItemsOwner drops all weak listeners; OnLoaded returns early on the next load
        /// unless ItemsOwner is assigned again first.
        /// </summary>
        protected virtual void OnUnloaded()
        {
            this.SizeChanged -= this.Self_SizeChanged;

            if (this.scrollStoryboard != null)
            {
                this.scrollStoryboard.Completed -= this.scrollStoryboard_Completed;
            }

            if (this.ScrollOwner != null)
            {
                this.ScrollOwner.PreviewKeyDown -= this.ScrollOwner_PreviewKeyDown;
                this.ScrollOwner.PreviewMouseDown -= this.ScrollOwner_PreviewMouseDown;
            }

            this.ItemsOwner = null;
        }

        /// <summary>
        /// Null until a load with a multi-selection owner and a ScrollOwner; then true when that
        /// viewer's vertical bar was set to Auto.
        /// </summary>
        private bool? isVerticalScrollBarVisibilityAuto;

        /// <summary>
        /// The Groups collection currently subscribed, kept so its listener can be removed when the
        /// owner or its Groups change.
        /// </summary>
        private ReadOnlyObservableCollection<object> currentGroups;

        /// <summary>
        /// Setting the same owner does nothing, which avoids registering listeners twice. A new
        /// owner gets three weak subscriptions, on Items, on Items.Groups and on the Groups
        /// property, and the old owner's are removed first.
        /// </summary>
        internal ListBox ItemsOwner
        {
            get
            {
                return this._itemsOwner;
            }

            set
            {
                if (this._itemsOwner != value)
                {
                    if (this._itemsOwner != null)
                    {
                        CollectionChangedEventManager.RemoveListener(this._itemsOwner.Items, this);

                        if (currentGroups != null)
                        {
                            CollectionChangedEventManager.RemoveListener(currentGroups, this);
                            currentGroups = null;
                        }

                        PropertyChangedEventManager.RemoveListener(this._itemsOwner.Items, this, "Groups");
                    }

                    this._itemsOwner = value;

                    if (value != null)
                    {
                        CollectionChangedEventManager.AddListener(value.Items, this);

                        currentGroups = value.Items.Groups;

                        if (currentGroups != null)
                        {
                            CollectionChangedEventManager.AddListener(currentGroups, this);
                        }

                        PropertyChangedEventManager.AddListener(this._itemsOwner.Items, this, "Groups");
                    }
                }
            }
        }

        private ListBox _itemsOwner;

        public bool UseScrollAnimation { get; set; }

        public double MouseWheelLineFactor
        {
            get
            {
                return mouseWheelLineFactor;
            }
            
            set
            {
                mouseWheelLineFactor = value;
            }
        }

        /// <summary>
        /// A new list on each call, holding only ListBoxItem children with a DataContext, so the
        /// focus proxy and empty containers are left out.
        /// </summary>
        public IList ItemContainers
        {
            get
            {
                return this.InternalChildren
                            .OfType<ListBoxItem>()
                            .Where(item => item.DataContext != null)
                            .Cast<object>()
                            .ToList();
            }
        }

        protected Control FocusProxy
        {
            get
            {
                return this.focusProxy;
            }
        }

        public static bool GetIsTrackMouseDown(DependencyObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            // The value may come from an inherited ancestor rather than from obj itself.
            return (bool)obj.GetValue(IsTrackMouseDownProperty);
        }

        public static void SetIsTrackMouseDown(DependencyObject obj, bool value)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            obj.SetValue(IsTrackMouseDownProperty, value);
        }

        public bool IsScrollAnimationEnabled { get; set; }

        /// <summary>
        /// Differs from HorizontalOffset while an animation runs: this is the current frame, that
        /// is the destination.
        /// </summary>
        protected double AnimatedHorizontalOffset { get { return (double)this.GetValue(AnimatedHorizontalOffsetProperty); } }
        protected double AnimatedVerticalOffset { get { return (double)this.GetValue(AnimatedVerticalOffsetProperty); } }

        public bool IsZooming
        {
            get { return (bool)this.GetValue(IsZoomingProperty); }
            set { this.SetValue(IsZoomingProperty, value); }
        }

        public virtual void OnIsZoomingChanged() { }

        public Size ItemSize
        {
            get { return (Size)this.GetValue(ItemSizeProperty); }
            set { this.SetValue(ItemSizeProperty, value); }
        }
        
        /// <summary>
        /// A size of (0, -5) comes out as (1, 1); positive values pass unchanged.
        /// </summary>
        private static object OnItemSizeCoerceValue(Size size)
        {
            if (size.Width <= 0)
            {
                size.Width = 1;
            }

            if (size.Height <= 0)
            {
                size.Height = 1;
            }

            return size;
        }

        public abstract IList Items { get; }

        /// <summary>
        /// Repeated calls before the next measure share one dispatcher callback. The flag is
        /// cleared only in MeasureOverride, so overrides of it must call the base, or later calls
        /// are dropped.
        /// </summary>
        public void BeginInvalidateMeasure()
        {
            if (this.measurePlanned)
            {
                return;
            }

            this.measurePlanned = true;

            this.Dispatcher.BeginInvoke((Action)this.DidInvalidateMeasure, DispatcherPriority.Input);
        }

        /// <summary>
        /// Runs at Input priority from BeginInvalidateMeasure.
        /// </summary>
        protected virtual void DidInvalidateMeasure()
        {
            this.InvalidateMeasure();
        }

        /// <summary>
        /// Coalesced like BeginInvalidateMeasure; the callback re-applies the current targets,
        /// which clamps them against whatever extent and viewport hold by then.
        /// </summary>
        protected void BeginInvalidateScroll()
        {
            if (this.scrollPlanned)
            {
                return;
            }

            this.scrollPlanned = true;

            this.Dispatcher.BeginInvoke(
                DispatcherPriority.Input,
                new Action(
                    () =>
                    {
                        this.scrollPlanned = false;
                        this.SetVerticalOffset(this.VerticalOffset);
                        this.SetHorizontalOffset(this.HorizontalOffset);
                    }));
        }

        private bool measurePlanned;

        private bool scrollPlanned;

        private Size _availableSize;

        /// <summary>
        /// Adjusts a current index after removeItems were taken out at oldIndex. Removal after it
        /// leaves it unchanged; removal wholly before shifts it back, so 5 with two removed at 2
        /// becomes 3. If it was inside the removed range it moves to oldIndex, or to oldIndex - 1
        /// when oldIndex is past the shrunk list or sourceList is no ICollection. Removing the only
        /// item gives -1.
        /// </summary>
        internal static int CalcCurrentPos(object sourceList, int currentPos, int oldIndex, IList removeItems)
        {
            if (oldIndex > currentPos)
            {
                return currentPos;
            }

            if (oldIndex + removeItems.Count <= currentPos)
            {
                currentPos -= removeItems.Count;
                return currentPos;
            }

            var collection = sourceList as ICollection;
            if (collection != null)
            {
                // The collection has already lost the removed items, so oldIndex at or past
                // Count means the removal reached the end of the list.
                if (oldIndex >= collection.Count)
                {
                    currentPos = oldIndex - 1;
                }
                else
                {
                    currentPos = oldIndex;
                }
            }
            else
            {
                currentPos = oldIndex - 1;
            }

            return currentPos;
        }

        #region IWeakEventListener Members

        /// <summary>
        /// The sender is compared with the owner's current Items and Groups, so events from
        /// anything else return false. Each handled event also schedules a measure.
        /// </summary>
        public virtual bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(CollectionChangedEventManager))
            {
                if (sender == this.ItemsOwner.Items)
                {
                    this.OnItemsCollectionChanged(sender, (NotifyCollectionChangedEventArgs)e);
                    this.BeginInvalidateMeasure();
                    return true;
                }

                if (sender == this.ItemsOwner.Items.Groups)
                {
                    this.OnGroupCollectionChanged(sender, (NotifyCollectionChangedEventArgs)e);
                    this.BeginInvalidateMeasure();
                    return true;
                }
            }
            else if (managerType == typeof(PropertyChangedEventManager))
            {
                if (sender == this.ItemsOwner.Items)
                {
                    this.OnItemsPropertyChanged(sender, (PropertyChangedEventArgs)e);
                    this.BeginInvalidateMeasure();
                    return true;
                }
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Derived classes compute ExtentWidth, ExtentHeight and the viewport here; callers in this
        /// class ignore the returned size.
        /// </summary>
        protected virtual Size UpdateExtentSize(Size size)
        {
            return default(Size);
        }

        /// <summary>
        /// The extent is updated before the offsets are re-set, so a shrinking list pulls the
        /// offset back: extent 1000, viewport 400 and offset 600, after removals bring the extent
        /// to 800, clamp the offset to 400.
        /// </summary>
        protected virtual void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.UpdateExtentSize(this.ItemSize);
            this.SetVerticalOffset(this.VerticalOffset);
            this.SetHorizontalOffset(this.HorizontalOffset);
        }

        protected virtual void OnGroupCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        protected virtual void OnGroupsChanged(IList<object> oldGroups, IList<object> newGroups)
        {
        }

        /// <summary>
        /// The old listener is removed and currentGroups cleared before OnGroupsChanged runs, so
        /// overrides receive null as oldGroups from here.
        /// </summary>
        private void OnItemsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Groups")
            {
                if (currentGroups != null)
                {
                    CollectionChangedEventManager.RemoveListener(currentGroups, this);
                    currentGroups = null;
                }

                var newGroups = this._itemsOwner.Items.Groups;

                this.OnGroupsChanged(currentGroups, newGroups);

                currentGroups = newGroups;

                if (currentGroups != null)
                {
                    CollectionChangedEventManager.AddListener(currentGroups, this);
                }
            }
        }

        #region ItemContainerGenerator

        /// <summary>
        /// Linear search over the realized children, matching DataContext by reference; null when
        /// the item has no container.
        /// </summary>
        public virtual ListBoxItem GetItemContainerFromItem(object item)
        {
            return this.InternalChildren
                       .OfType<ListBoxItem>()
                       .FirstOrDefault(container => container.DataContext == item);
        }

        /// <summary>
        /// Tests whether the argument is itself one of the ListBoxItem children, not whether a
        /// container shows it as data.
        /// </summary>
        public virtual bool ContainsItemContainer(object item)
        {
            return this.InternalChildren.OfType<ListBoxItem>().Contains(item);
        }

        /// <summary>
        /// The base has no generator and returns -1 for every position.
        /// </summary>
        public virtual int IndexFromGeneratorPosition(int position)
        {
            return -1;
        }
        #endregion

        /// <summary>
        /// Both animated offsets start locally at 0. HoldEnd keeps each animation at its To value
        /// after completion, so the animated properties stay at the targets until the next Begin.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            this.SetValue(AnimatedHorizontalOffsetProperty, 0.0);
            this.SetValue(AnimatedVerticalOffsetProperty, 0.0);

            this.horizontalOffsetAnimation.Duration = animationDuration;
            this.horizontalOffsetAnimation.FillBehavior = FillBehavior.HoldEnd;
            Storyboard.SetTargetProperty(this.horizontalOffsetAnimation, new PropertyPath(AnimatedHorizontalOffsetProperty));

            this.verticalOffsetAnimation.Duration = animationDuration;
            this.verticalOffsetAnimation.FillBehavior = FillBehavior.HoldEnd;
            Storyboard.SetTargetProperty(this.verticalOffsetAnimation, new PropertyPath(AnimatedVerticalOffsetProperty));

            this.scrollStoryboard.Children.Add(this.horizontalOffsetAnimation);
            this.scrollStoryboard.Children.Add(this.verticalOffsetAnimation);

            this.scrollStoryboard.Completed += this.scrollStoryboard_Completed;
        }

        /// <summary>
        /// True from each Begin until the storyboard's Completed event.
        /// </summary>
        protected bool IsScrollStoryboardRunning { get; private set; }

        private void scrollStoryboard_Completed(object sender, EventArgs e)
        {
            this.IsScrollStoryboardRunning = false;
            this.OnStoryboardCompleted();
        }

        protected virtual void OnStoryboardCompleted()
        {
            // Lets the ScrollViewer re-read offsets once the motion has ended.
            this.InvalidateScrollInfo();

            this.Dispatcher.BeginInvoke(new Action(() => { }));
        }

        #region Layout
        
        /// <summary>
        /// Clears the coalescing flag and stores the size used by the mouse hit rect and
        /// VisibleHeight; derived layouts are expected to call this base and do their own sizing.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            this.measurePlanned = false;
            this._availableSize = availableSize;
            return availableSize;
        }

        /// <summary>
        /// While a rubber band is active, each animated offset frame shifts its anchor corner so
        /// the anchor stays on the same content as the view scrolls.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (this.SelectionRectangle != null)
            {
                if (ReferenceEquals(e.Property, AnimatedVerticalOffsetProperty) || ReferenceEquals(e.Property, VirtualizingListBoxItemsPanel.AnimatedHorizontalOffsetProperty))
                {
                    this.SelectionRectangle.ShiftFirstSelectedCorner(new Vector(this.AnimatedHorizontalOffset, this.AnimatedVerticalOffset));
                }
            }
        }


        #endregion Layout

        #region IScrollInfo implementation

        public bool CanHorizontallyScroll { get; set; }

        public bool CanVerticallyScroll { get; set; }

        public double ExtentHeight { get; protected set; }

        public double ExtentWidth { get; protected set; }

        /// <summary>
        /// Reports the animation's destination, not the current frame, and 0 before any offset was
        /// set.
        /// </summary>
        public double VerticalOffset { get { return this.verticalOffsetAnimation.To.GetValueOrDefault(); } }

        public double HorizontalOffset { get { return this.horizontalOffsetAnimation.To.GetValueOrDefault(); } }

        public ScrollViewer ScrollOwner { get; set; }

        public double ViewportHeight { get; protected set; }

        public double ViewportWidth { get; protected set; }

        /// <summary>
        /// Line steps move by one item height or width; wheel steps scale that by
        /// MouseWheelLineFactor and page steps use the viewport size.
        /// </summary>
        public void LineDown()
        {
            this.MoveVerticalOffset(this.ItemSize.Height);
        }

        public void LineLeft()
        {
            this.MoveHorizontalOffset(-this.ItemSize.Width);
        }

        public void LineRight()
        {
            this.MoveHorizontalOffset(this.ItemSize.Width);
        }

        public void LineUp()
        {
            this.MoveVerticalOffset(-this.ItemSize.Height);
        }

        /// <summary>
        /// Scrolls nothing and returns Rect.Empty whatever the visual.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            return System.Windows.Rect.Empty;
        }

        public void MouseWheelDown()
        {
            this.MoveVerticalOffset(this.ItemSize.Height * this.MouseWheelLineFactor);
        }

        public void MouseWheelLeft()
        {
            this.MoveHorizontalOffset(-this.ItemSize.Width * this.MouseWheelLineFactor);
        }

        public void MouseWheelRight()
        {
            this.MoveHorizontalOffset(this.ItemSize.Width * this.MouseWheelLineFactor);
        }

        public void MouseWheelUp()
        {
            this.MoveVerticalOffset(-this.ItemSize.Height * this.MouseWheelLineFactor);
        }

        public void PageDown()
        {
            this.MoveVerticalOffset(this.ViewportHeight);
        }

        public void PageLeft()
        {
            this.MoveHorizontalOffset(-this.ViewportWidth);
        }

        public void PageRight()
        {
            this.MoveHorizontalOffset(this.ViewportWidth);
        }

        public void PageUp()
        {
            this.MoveVerticalOffset(-this.ViewportHeight);
        }

        /// <summary>
        /// The offset is clamped first, and an unchanged value returns false without touching the
        /// storyboard. With a viewport of 400, a move from 0 to 300 animates over 300 ms while a
        /// move to 1000 jumps. SnapshotAndReplace starts the new animation from the current
        /// animated value, so a scroll that interrupts another continues from where it is.
        /// </summary>
        public bool SetHorizontalOffset(double offset)
        {
            offset = this.CheckHorizontalOffset(offset);
            if (this.HorizontalOffset != offset)
            {
                if (Math.Abs(this.HorizontalOffset - offset) <= this.ViewportWidth && this.IsScrollAnimationEnabled && this.UseScrollAnimation && !this.IsZooming)
                {
                    this.horizontalOffsetAnimation.Duration = animationDuration;
                }
                else
                {
                    this.horizontalOffsetAnimation.Duration = TimeSpan.Zero;
                }

                this.horizontalOffsetAnimation.To = offset;

                this.IsScrollStoryboardRunning = true;

                this.scrollStoryboard.Begin(this, HandoffBehavior.SnapshotAndReplace, true);

                if (this.ScrollOwner != null)
                {
                    this.ScrollOwner.InvalidateScrollInfo();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Same steps as SetHorizontalOffset, on the vertical axis and with ViewportHeight as the
        /// limit for animating.
        /// </summary>
        public bool SetVerticalOffset(double offset)
        {
            offset = this.CheckVerticalOffset(offset);
            if (this.VerticalOffset != offset)
            {
                if (Math.Abs(this.VerticalOffset - offset) <= this.ViewportHeight && this.IsScrollAnimationEnabled  && this.UseScrollAnimation && !this.IsZooming)
                {
                    this.verticalOffsetAnimation.Duration = animationDuration;
                }
                else
                {
                    this.verticalOffsetAnimation.Duration = TimeSpan.Zero;
                }

                this.verticalOffsetAnimation.To = offset;

                this.IsScrollStoryboardRunning = true;

                this.scrollStoryboard.Begin(this, HandoffBehavior.SnapshotAndReplace, true);

                if (this.ScrollOwner != null)
                {
                    this.ScrollOwner.InvalidateScrollInfo();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// The explicit interface versions drop the changed or unchanged result.
        /// </summary>
        void IScrollInfo.SetVerticalOffset(double offset)
        {
            this.SetVerticalOffset(offset);
        }

        void IScrollInfo.SetHorizontalOffset(double offset)
        {
            this.SetHorizontalOffset(offset);
        }

        protected void InvalidateScrollInfo()
        {
            if (this.ScrollOwner != null)
            {
                this.ScrollOwner.InvalidateScrollInfo();
            }
        }

        private void MoveVerticalOffset(double delta)
        {
            this.SetVerticalOffset(this.VerticalOffset + delta);
        }

        private void MoveHorizontalOffset(double delta)
        {
            this.SetHorizontalOffset(this.HorizontalOffset + delta);
        }

        /// <summary>
        /// With extent 1000 and viewport 400, -50 gives 0, 700 gives 600 and 300 stays 300. A
        /// viewport that covers the whole extent, or a panel that cannot scroll this way, always
        /// gives 0.
        /// </summary>
        private double CheckHorizontalOffset(double offset)
        {
            if (!this.CanHorizontallyScroll)
            {
                return 0;
            }

            if (offset < 0 || this.ViewportWidth >= this.ExtentWidth)
            {
                offset = 0;
            }
            else if (offset + this.ViewportWidth >= this.ExtentWidth)
            {
                offset = this.ExtentWidth - this.ViewportWidth;
            }
            return offset;
        }

        /// <summary>
        /// Same clamping as CheckHorizontalOffset, using height, ExtentHeight and
        /// CanVerticallyScroll.
        /// </summary>
        private double CheckVerticalOffset(double offset)
        {
            if (!this.CanVerticallyScroll)
            {
                return 0;
            }

            if (offset < 0 || this.ViewportHeight >= this.ExtentHeight)
            {
                offset = 0;
            }
            else if (offset + this.ViewportHeight >= this.ExtentHeight)
            {
                offset = this.ExtentHeight - this.ViewportHeight;
            }

            return offset;
        }

        #endregion

        #region Selection Rectangle

        public DataTemplate SelectionRectangleTemplate
        {
            get { return (DataTemplate)GetValue(SelectionRectangleTemplateProperty); }
            set { SetValue(SelectionRectangleTemplateProperty, value); }
        }

        #endregion

        /// <summary>
        /// Stays null when the owner uses single selection, which is why the mouse handler checks
        /// it.
        /// </summary>
        public SelectionRectangle SelectionRectangle { get; set; }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "st")]
        protected virtual void StartSelectionRectangle(Point positionOf1stCorner)
        {
            this.SelectionRectangle.BeginSelection(
                positionOf1stCorner,
                new Vector(this.AnimatedHorizontalOffset, this.AnimatedVerticalOffset));
        }

        /// <summary>
        /// Both rectangles move from viewport to content coordinates by the current animated
        /// offset: with a vertical offset of 200, a top of 50 becomes 250. The old one is skipped
        /// when Empty, since Rect.Offset throws on an empty rect. A measure is scheduled only when
        /// the derived class reports a change.
        /// </summary>
        bool ISelectionRectangleSupport.UpdateSelection(Rect newRectangle, Rect oldRectangle)
        {
            var delta = new Vector(this.AnimatedHorizontalOffset, this.AnimatedVerticalOffset);

            if (!oldRectangle.IsEmpty)
            {
                oldRectangle.Offset(delta);
            }

            newRectangle.Offset(delta);
            
            if (this.UpdateSelection(newRectangle, oldRectangle))
            {
                this.BeginInvalidateMeasure();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Realized containers are cleared directly before the ListBox's own selection is cleared.
        /// </summary>
        void ISelectionRectangleSupport.ClearSelection()
        {
            foreach (ListBoxItem item in this.InternalChildren.OfType<ListBoxItem>())
            {
                item.IsSelected = false;
            }

            this.ItemsOwner.ClearSelection();
        }

        /// <summary>
        /// The height from the last measure, which is the visible part because MeasureOverride
        /// returns the available size unchanged.
        /// </summary>
        double ISelectionRectangleSupport.VisibleHeight
        {
            get
            {
                return this._availableSize.Height;
            }
        }

        public FrameworkElement Content { get { return this; } }

        /// <summary>
        /// Only the sign of direction.Y counts: down, up, or stop when it is 0. Each tick asks the
        /// ScrollViewer for its current vertical offset plus the step, which the viewer passes back
        /// to this panel's SetVerticalOffset.
        /// </summary>
        public void StartScrolling(Vector direction)
        {
            Action<double> update = delta =>
                {
                    this.ScrollOwner.ScrollToVerticalOffset(this.ScrollOwner.ContentVerticalOffset + delta);
                };

            if (direction.Y > 0)
            {
                AutoScrollHandler.Set(1, update);
            }
            else if (direction.Y < 0)
            {
                AutoScrollHandler.Set(-1, update);
            }
            else
            {
                AutoScrollHandler.Reset();
            }
        }

        public void StopScrolling()
        {
            AutoScrollHandler.Reset();
        }

        /// <summary>
        /// Each returns true when focus moved, which makes the key handler call
        /// DidNavigationFinished and schedule a measure.
        /// </summary>
        protected abstract bool MoveFocusUp();
        protected abstract bool MoveFocusDown();
        protected abstract bool MoveFocusLeft();
        protected abstract bool MoveFocusRight();
        protected abstract bool MoveFocusPageDown();
        protected abstract bool MoveFocusPageUp();
        protected abstract bool MoveFocusHome();
        protected abstract bool MoveFocusEnd();
        protected abstract void DidNavigationFinished();
        public abstract bool ScrollIntoView(int index);
        public abstract bool ScrollFocusToIndex(int index);
        public abstract bool ScrollFocusToItem(object item);
        /// <summary>
        /// Receives both rectangles in content coordinates, the old one possibly Empty on the first
        /// update; true means the selection changed.
        /// </summary>
        protected abstract bool UpdateSelection(Rect newRectangle, Rect oldRectangle);

        #region Ellemex.Library.IVirtualizingScroll implementation
        
        System.Windows.FrameworkElement Ellemex.Library.IVirtualizingScroll.ScrollablePanel
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Deferred to the dispatcher, and applied only when the original vertical setting was
        /// Auto. The bar is shown only when the panel cannot scroll sideways and the extent is
        /// taller than availableHeight, so 1200 against 800 shows it and 600 hides it.
        /// </summary>
        protected void SetScrollBarVisibility(double availableHeight)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.ScrollOwner != null && this.isVerticalScrollBarVisibilityAuto.HasValue && this.isVerticalScrollBarVisibilityAuto.Value)
                {
                    if (!this.CanHorizontallyScroll && this.ExtentHeight > availableHeight)
                    {
                        this.ScrollOwner.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                    }
                    else
                    {
                        this.ScrollOwner.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                    }
                }
            }));
        }
        
        #endregion

        /// <summary>
        /// Static, so one timer and one callback are shared by every panel; starting auto-scroll on
        /// one panel replaces another's callback. The timer is bound to the dispatcher of the
        /// thread that first uses this class.
        /// </summary>
        private static class AutoScrollHandler
        {
            /// <summary>
            /// Serves as both the tick interval in milliseconds and the scroll step per tick.
            /// </summary>
            private const double delta = 100;

            private static readonly DispatcherTimer timer = new DispatcherTimer(TimeSpan.FromMilliseconds(delta), DispatcherPriority.Normal, new EventHandler(timer_Tick), Dispatcher.CurrentDispatcher);

            private static Action<double> updateCallback;

            private static double deltaFactor;

            /// <summary>
            /// Replaces the direction and callback of any earlier call before starting the timer.
            /// </summary>
            public static void Set(double newDeltaFactor, Action<double> newCallback)
            {
                deltaFactor = newDeltaFactor;
                updateCallback = newCallback;
                timer.Start();
            }

            /// <summary>
            /// Dropping the callback releases the panel it captured.
            /// </summary>
            public static void Reset()
            {
                timer.Stop();
                updateCallback = null;
            }

            /// <summary>
            /// A factor of -1 scrolls up 100 per tick, about 1000 per second at the 100 ms
            /// interval.
            /// </summary>
            private static void timer_Tick(object sender, EventArgs e)
            {
                if (updateCallback != null)
                {
                    updateCallback(delta * deltaFactor);
                }
            }
        }
    }
}
