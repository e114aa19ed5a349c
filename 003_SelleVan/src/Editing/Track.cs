/*
 * Holds one timeline track's list of visual items and carries out the editing operations on it:
 * insert, remove, move, cut, shift, shift-insert, shift-move, shift-remove and replace. Each
 * public operation checks its input and sets _disableNotify. It then runs protected helpers such
 * as InsertItems, RemoveItem, ShiftItems and UpdateFollowItemsPosition, which edit _items and
 * record ListUndoUnit entries. Afterwards it clears the flag, raises DurationChanged and calls
 * UpdateForTransitionViolation to repair fade and cross transitions between neighboring source
 * items. The helpers keep _items ordered by StartTime, and SortedIndex, GetFirstFrame and
 * GetDuration rely on that order. Most property setters hand old and new values to ObjectUndoUnit,
 * while the explicit IUndoableList members replay list changes straight on _items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using SelleVan.Common;
using SelleVan.Assets.Interface;
using SelleVan.Utilities.UndoRedo;
using NEEPro;
using SelleVan.Movie.Interface;
namespace SelleVan.Editing
{
    /// <summary>
    /// Track item, Support following operations:
    /// Operation     | Process Order
    /// -------------------------------------------------------------------------
    /// Insert,        | 1.specify start time for operation
    ///                | 2.insert item into this track
    ///                | 3.move overlay items
    /// -------------------------------------------------------------------------               
    /// Remove,       | 1.remove item from this track
    ///               | 2.shift left other following items in shift mode
    /// -------------------------------------------------------------------------
    /// </summary>
    public abstract class Track : DataNode, IUndoableList<VisualItem>, IUndoableObject
    {
        #region Fields
        /// <summary>
        /// Starts empty; the Name setter treats null and empty as the same name, so assigning
        /// either to an unnamed track records nothing.
        /// </summary>
        private string _name = string.Empty;
        private TrackHeight _height = TrackHeight.Medium;
        /// <summary>
        /// Zero by default; UserDefinedHeight throws for negative values but stores zero like any
        /// other value.
        /// </summary>
        private double _userDefinedHeight = 0.0;
        /// <summary>
        /// Default rate until FrameRate is set; the setter copies each new rate to every item in
        /// _items.
        /// </summary>
        private double _frameRate = 29.97;
        private bool _isVisible = true;
        private bool _isItemsVisible = true;
        private bool _isItemsLocked = false;
        /// <summary>
        /// Only UpdateForTransitionViolation reads this flag, and while it is set transition repair
        /// is skipped. Compound operations set it around their helper calls so repair runs once on
        /// the final layout instead of on intermediate states. It does not hold back
        /// DurationChanged, ItemsChanged or linkage events.
        /// </summary>
        private bool _disableNotify = false;
        /// <summary>
        /// The editing helpers keep this list ordered by StartTime; the index lookups and the
        /// first-frame and duration properties depend on that order.
        /// </summary>
        private ItemCollection _items;
        /// <summary>
        /// Created on first use by ReadOnlyItems and then reused for the life of the track.
        /// </summary>
        private ReadOnlyObservableCollection<VisualItem> _readonlyItems;
        private TLGeometry _defaultShaple = TLGeometry.FullSize;
        /// <summary>
        /// Set by InsertItem or VerifyInsertItem when a video track's timeline refuses an
        /// insertion. The list overload of Insert reads it at its end, calls
        /// OwnerTimeline.NotifyLimitationObjects once and resets it.
        /// </summary>
        private bool _bNotifyLimitationObjects = false;
        /// <summary>
        /// Set by BeginUpdate and cleared by EndUpdate; while it is true
        /// UpdateForTransitionViolation returns at once.
        /// </summary>
        private bool _isInUpdating = false;
        /// <summary>
        /// True only while Replace is running, and readable from outside through IsInReplacing.
        /// </summary>
        private bool _isInReplacing = false;
        private bool _isMotionTracking = false;
        private bool _isSelected = false;
        private TLRect _defaultRC;
        private bool _isHighLight;
        /// <summary>
        /// Held weakly so the track does not keep the History object alive; UndoHistory returns
        /// null once it has been collected.
        /// </summary>
        private WeakReference _undoHistory;
        #endregion

        #region Events

        /// <summary>
        /// Raised when the start time/duration of the item in this track is changed.
        /// </summary>
        public event DurationChangedEventHandler DurationChanged;

        /// <summary>
        /// For Internal use.
        /// </summary>
        internal event LinkageItemChangedEventHandler LinkageItemChanged;

        /// <summary>
        /// Raised by the helpers that add, split or delete entries in _items, once per item or once
        /// per batch of removals; the IUndoableList replay members change _items without raising
        /// it.
        /// </summary>
        internal event NotifyItemsChangedEventHandler ItemsChanged;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="name">Name of track</param>
        protected Track(string name)
        {
            _name = name;
            // The collection keeps a reference back to this track so it can pass the track to
            // TrackHelper on every change.
            _items = new ItemCollection(this);
        }
        #endregion

        /// <summary>
        /// Raises a change notification for IsItemsLockEnabled without changing any state, so bound
        /// views read that value again.
        /// </summary>
        public void NotifyLockEnabled()
        {
            NotifyPropertyChanged("IsItemsLockEnabled");
        }

        #region Publics

        #region Properties

        public virtual string Name
        {
            get { return _name; }
            set
            {
                // Null and empty count as the same name, so switching between them is ignored and
                // not recorded for undo.
                if (string.IsNullOrEmpty(_name) && string.IsNullOrEmpty(value))
                    return;
                
                if (_name != value)
                {
                    // ObjectUndoUnit.SetProperty receives the current field value as the old
                    // value, so the call must come before the field is overwritten; the other
                    // undoable setters in this class keep the same order.
                    ObjectUndoUnit.SetProperty(this, "Name", _name, value);
                    _name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of this track.
        /// </summary>
        public virtual TrackHeight Height
        {
            get { return _height; }
            set
            {
                if (_height != value)
                {
                    ObjectUndoUnit.SetProperty(this, "Height", _height, value);
                    _height = value;
                    NotifyPropertyChanged("Height");
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of this track.
        /// </summary>
        public virtual double UserDefinedHeight
        {
            get { return _userDefinedHeight; }
            set
            {
                // Negative heights throw ArgumentOutOfRangeException; zero passes this check.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("UserDefinedHeight", "User defined height must be bigger than 0.");
                }

                if (_userDefinedHeight != value)
                {
                    ObjectUndoUnit.SetProperty(this, "UserDefinedHeight", _userDefinedHeight, value);
                    _userDefinedHeight = value;
                    NotifyPropertyChanged("UserDefinedHeight");
                }
            }
        }

        /// <summary>
        /// Is this track visible.
        /// </summary>
        public virtual bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    // Hiding the track first removes all its items through RemoveAllItems, each
                    // removal recorded on its own, and only then records the visibility change.
                    // The public editing methods throw InvalidOperationException on a hidden
                    // track.
                    if (value == false)
                    {
                        RemoveAllItems();
                    }
                    ObjectUndoUnit.SetProperty(this, "IsVisible", _isVisible, value);
                    _isVisible = value;
                    NotifyPropertyChanged("IsVisible");
                }
            }
        }

        /// <summary>
        /// Is the track selected in header
        /// <para>non-undoable</para>
        /// </summary>
        public virtual bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Selection is not passed to ObjectUndoUnit, so undo does not restore it.
                if (value != _isSelected)
                {
                    _isSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        public bool IsHighLight
        {
            get { return _isHighLight; }
            set
            {
                // Unlike most setters here, this one raises PropertyChanged even when the value is
                // unchanged and records nothing for undo.
                _isHighLight = value;
                NotifyPropertyChanged("IsHighLight");
            }
        }

        public virtual TLRect DefaultRect
        {
            get { return _defaultRC; }
            set
            {
                // Records and notifies on every assignment, including one that stores an equal
                // rectangle.
                ObjectUndoUnit.SetProperty(this, "DefaultRect", _defaultRC, value);
                _defaultRC = value;
                NotifyPropertyChanged("DefaultRect");
            }
        }

        public virtual TLGeometry DefaultShape
        {
            get { return _defaultShaple; }
            set
            {
                // The backing field is _defaultShaple; an equal value is ignored and not recorded.
                if (value != _defaultShaple)
                {
                    ObjectUndoUnit.SetProperty(this, "DefaultShape", _defaultShaple, value);
                    _defaultShaple = value;
                    NotifyPropertyChanged("DefaultShape");
                }
            }
        }

        /// <summary>
        /// Is items in this track visible. The source items are not visible in preview, but mouse operations are enabled.
        /// </summary>
        public virtual bool IsItemsVisible
        {
            get { return _isItemsVisible; }
            set
            {
                if (_isItemsVisible != value)
                {
                    ObjectUndoUnit.SetProperty(this, "IsItemsVisible", _isItemsVisible, value);
                    _isItemsVisible = value;
                    NotifyPropertyChanged("IsItemsVisible");
                    // refresh the engine
                    if (OwnerTimeline != null)
                    {
                        EditingSolution.GetEvent<MovieTimeShowChangedEvent>().Publish(new MovieTimeShowChangedEventArgs(0, OwnerTimeline.CurrentTime));
                    }

                }
            }
        }

        /// <summary>
        /// This track's read-only mode for it's items
        /// </summary>
        public virtual bool IsItemsLocked
        {
            get { return _isItemsLocked; }
            set
            {
                if (_isItemsLocked != value)
                {
                    ObjectUndoUnit.SetProperty(this, "IsItemsLocked", _isItemsLocked, value);
                    _isItemsLocked = value;
                    NotifyPropertyChanged("IsItemsLocked");
                }
            }
        }

        /// <summary>
        /// Get the readonly items in this track.
        /// <para>Note:Do not modify it!</para>
        /// </summary>
        public ReadOnlyObservableCollection<VisualItem> ReadOnlyItems
        {
            get
            {
                // Because ReadOnlyObservableCollection wraps the list instead of copying it, later
                // edits to _items show through this wrapper.
                if (_readonlyItems == null)
                {
                    _readonlyItems = new ReadOnlyObservableCollection<VisualItem>(_items);
                }
                return _readonlyItems;
            }
        }

        /// <summary>
        /// The start time of this track.
        /// </summary>
        public virtual long FirstFrame
        {
            // Reads the first item's StartTime, which is the earliest start because _items is kept
            // in order; GetFirstFrame lists the cases that give 0.
            get { return GetFirstFrame(false); }
        }

        /// <summary>
        /// The start time of source items in this track.
        /// </summary>
        public virtual long FirstSourceFrame
        {
            // Passing true makes GetFirstFrame also return 0 while IsItemsVisible is false.
            get { return GetFirstFrame(true); }
        }

        /// <summary>
        /// The duration of this track.
        /// </summary>
        public virtual long Duration
        {
            // Measured from time 0 to the end of the last item, not from the first item's start.
            get { return GetDuration(false); }
        }

        /// <summary>
        /// The duration includes invisible items,the invisible track will return 0.
        /// </summary>
        public virtual long DurationWithInvisibleItems
        {
            // Passing true skips only the IsItemsVisible test; a hidden or empty track still gives
            // 0.
            get { return GetDuration(true); }
        }

        /// <summary>
        /// Frame rate.
        /// Warning: Develpor ensure this value is consistent with timeline.
        /// </summary>
        public virtual double FrameRate
        {
            get { return _frameRate; }
            set
            {
                // Rates of zero or below are ignored, as are values that
                // DoubleUtilities.AreMoreClose judges to match the current rate.
                if (value > 0 && !DoubleUtilities.AreMoreClose(_frameRate, value))
                {
                    // Transition repair is held back while each item takes the new rate, so it
                    // runs once after a single Replace notification.
                    _disableNotify = true;
                    _frameRate = value;
                    foreach (VisualItem item in _items)
                    {
                        item.FrameRate = value;
                    }
                    _disableNotify = false;
                    NotifyDurationChanged(DurationChangedAction.Replace);
                    UpdateForTransitionViolation();
                }
            }
        }

        /// <summary>
        /// Collection for visual items in this track.
        /// <para>WARNING:Only use it to show items on Track display.
        /// You should use ReadOnlyItems to get items, replace it with Replace method, 
        /// use function insert/remove to operate items. </para>
        /// </summary>
        public ObservableCollection<VisualItem> Items
        {
            // Returns the mutable ItemCollection itself, so edits made through it skip the
            // ListUndoUnit recording and DurationChanged events that the editing methods add.
            get { return _items; }
        }

        /// <summary>
        /// If this track is inserting the buddy source item and video item when cutting. For internal use.
        /// </summary>
        [DefaultValue(false)]
        internal bool IsInCutting { get; set; }

        internal Timeline OwnerTimeline
        {
            // Searched through FindParent on every access; null when the track is not under a
            // Timeline.
            get { return FindParent<Timeline>(); }
        }

        public bool IsInReplacing
        {
            get { return _isInReplacing; }
        }

        #region WhiteWindowsToolExtension

        public bool IsMotionTracking
        {
            get { return _isMotionTracking; }
            set
            {
                // Not recorded for undo; PropertyChanged is raised on every assignment.
                _isMotionTracking = value;
                NotifyPropertyChanged("IsMotionTracking");
            }
        }
        #endregion 

        /// <summary>
        /// Type of this track.
        /// </summary>
        public abstract TrackType Type { get; }

        /// <summary>
        /// The asset types the items in this track supported.
        /// </summary>
        public abstract SelleVan.Assets.Interface.AssetType SupportedItemAssetTypes { get; }
        #endregion
        /// <summary>
        /// Insert an item into this track at the start-time specified.
        /// <para>Strongly recommend setting item's StartTime property before calling this method.</para>
        /// </summary>
        /// <param name="item">Item to insert.</param>
        public void Insert(VisualItem item, TrackOperateMode mode)
        {
            // Wraps the item in a list and passes -1 as startTime, so the item keeps its own
            // StartTime; this is why callers are asked to set it first.
            List<VisualItem> itemList = new List<VisualItem>();
            itemList.Add(item);
            Insert(itemList, -1, mode);
        }

        /// <summary>
        /// Insert the items specified into this track.
        /// </summary>
        /// <param name="items">Items to insert.</param>
        /// <param name="startTime">Specifies a start time for inserting all the items.
        /// The start times of the items will be updated to this value and keep their original gaps between the items.
        /// if the value is less than 0, this parameter will not be used.</param>
        public void Insert(IList<VisualItem> items, long startTime, TrackOperateMode mode)
        {
            // Both a null and an empty list throw ArgumentNullException.
            if (items == null || items.Count == 0)
            {
                throw new ArgumentNullException("items", "The items are null or empty");
            }

            // Each item's AssetType must share at least one flag bit with SupportedItemAssetTypes;
            // one unsupported item rejects the whole batch before anything changes.
            if (!items.All(item => (item.AssetType & this.SupportedItemAssetTypes) != 0))
            {
                throw new NotSupportedException("Not all the items are supported by this track.");
            }

            if (IsVisible == false)
            {
                throw new InvalidOperationException("The track is invisible!");
            }

            // Transition repair is deferred while InsertItems works, and DurationChanged is raised
            // once as Add afterwards.
            _disableNotify = true;
            InsertItems(items, startTime, -1, mode);
            _disableNotify = false;
            NotifyDurationChanged(DurationChangedAction.Add);

            // Linkage notifications go out for every source item in the track that has a
            // BuddyItem, not only for the items just inserted.
            foreach (VisualItem item in Items)
            {
                SourceItem srcItem = item as SourceItem;
                if (srcItem != null && srcItem.BuddyItem != null)
                {
                    NotifyLinkageItemChanged(srcItem);
                }
            }
            UpdateForTransitionViolation();

            // If the timeline refused a video insertion during InsertItems, it is told once here
            // and the flag is reset for the next call.
            if (_bNotifyLimitationObjects)
            {
                OwnerTimeline.NotifyLimitationObjects();
                _bNotifyLimitationObjects = false;
            }
        }

        /// <summary>
        /// Remove the specified item from this track, no effect for input item not in this track.
        /// </summary>
        /// <param name="item">Item to remove.</param>
        public bool Remove(VisualItem item, TrackOperateMode mode = TrackOperateMode.None)
        {
            // Wraps the item in a one-element list; the default mode None is not InsertWithShift,
            // so following items are not moved left.
            List<VisualItem> itemList = new List<VisualItem>(1);
            itemList.Add(item);
            return Remove(itemList, mode);
        }

        /// <summary>
        /// Remove the specified items from the track.
        /// </summary>
        /// <param name="items">Items to remove.</param>
        public bool Remove(IList<VisualItem> items, TrackOperateMode mode)
        {
            if (items == null || items.Count == 0)
            {
                throw new ArgumentNullException("items", "The items are null or empty");
            }

            if (IsVisible == false)
            {
                throw new InvalidOperationException("The track is invisible!");
            }

            _disableNotify = true;
            // RemoveItems stops at the first item that is not in the track, so items before it in
            // the list stay removed while the method returns false; in that case no
            // DurationChanged is raised and no repair runs.
            if (RemoveItems(items, mode))
            {
                _disableNotify = false;
                NotifyDurationChanged(DurationChangedAction.Remove);
                UpdateForTransitionViolation();
                _disableNotify = false;
                return true;
            }
            _disableNotify = false;
            return false;
        }

        /// <summary>
        /// Remove all items in this track.
        /// </summary>
        public void RemoveAll()
        {
            RemoveAllItems();
        }

        /// <summary>
        /// Move the specified item from the specified track to this track.
        /// </summary>
        /// <param name="fromTrack">Specified track</param>
        /// <param name="item">Item to move</param>
        /// <param name="moveOffset">The offset to move.</param>
        public void Move(Track fromTrack, VisualItem item, long moveOffset,TrackOperateMode mode)
        {
            List<VisualItem> itemList = new List<VisualItem>(1);
            itemList.Add(item);
            // Passes sourceCopy as false, so the item itself leaves fromTrack instead of a clone
            // being made.
            Move(fromTrack, itemList, moveOffset, mode, false);
        }

        /// <summary>
        /// Move the specified items from the specified track to this track.
        /// </summary>
        /// <param name="fromTrack">Specified track</param>
        /// <param name="items">Items to move</param>
        /// <param name="moveOffset">The offset to move.</param>
        /// <param name="sourceCopy">Create copy</param>
        public void Move(Track fromTrack, IList<VisualItem> items, long moveOffset, TrackOperateMode mode, bool sourceCopy = false)
        {
            if (items == null || items.Count == 0)
            {
                throw new ArgumentNullException("items", "The items are null or empty");
            }

            // These checks apply to this destination track; a removal from a different fromTrack
            // goes through that track's own Remove and its checks.
            if (!items.All(item => (item.AssetType & this.SupportedItemAssetTypes) != 0))
            {
                throw new NotSupportedException("Not all the items are supported by this track.");
            }

            if (IsVisible == false)
            {
                throw new InvalidOperationException("The track is invisible!");
            }

            _disableNotify = true;
            // MoveItems shifts, removes or clones, offsets and reinserts the batch;
            // DurationChanged is raised once as Move afterwards.
            MoveItems(fromTrack, items, moveOffset, mode, sourceCopy);
            _disableNotify = false;
            NotifyDurationChanged(DurationChangedAction.Move);
            UpdateForTransitionViolation();
        }

        /// <summary>
        /// Cut the specified item at the time specified.
        /// </summary>
        /// <param name="item">Item to cut.</param>
        /// <param name="cutTime">Cut time of the item.</param>
        public void Cut(VisualItem item, long cutTime)
        {
            // CutItem returns false for an item not in this track or a cut time not strictly
            // inside it, and then no event or repair follows.
            _disableNotify = true;
            bool result = CutItem(item, cutTime);
            _disableNotify = false;
            if (result)
            {
                NotifyDurationChanged(DurationChangedAction.Add);
                UpdateForTransitionViolation();
            }
        }

        /// <summary>
        /// Shift items from specified time.
        /// </summary>
        /// <param name="startTime">Start time for shift</param>
        /// <param name="shiftOffset">Shift amount.</param>
        public void Shift(long startTime, long shiftOffset)
        {
            _disableNotify = true;
            // Passing null excludes nothing, so every item starting at or after startTime moves,
            // and an item straddling startTime is split first.
            ShiftItems(startTime, shiftOffset, null);
            _disableNotify = false;
            NotifyDurationChanged(DurationChangedAction.Move);
            UpdateForTransitionViolation();
        }

        /// <summary>
        /// Shift Insert items for the specified start-time and duration.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="shiftStart"></param>
        /// <param name="shiftDuration"></param>
        public void ShiftInsert(IList<VisualItem> items, long shiftStart, long shiftDuration)
        {
            if (items == null || items.Count == 0)
            {
                throw new ArgumentNullException("items", "The items are null or empty!");
            }

            if (!items.All(item => (item.AssetType & this.SupportedItemAssetTypes) != 0))
            {
                throw new NotSupportedException("Not all the items are supported by this track.");
            }

            if (IsVisible == false)
            {
                throw new InvalidOperationException("The track is invisible!");
            }

            _disableNotify = true;

            // A positive shiftDuration is used as given; otherwise the gap equals the batch span
            // from the first item's start to the last item's end. Example: items at 100 (length
            // 20) and 130 (length 10) give 130 + 10 − 100 = 40.
            long actualShiftDuration = shiftDuration > 0 ?
                shiftDuration : (items[items.Count - 1].StartTime + items[items.Count - 1].Duration - items[0].StartTime);
            // The batch items are excluded from the shift, so those already in the track are not
            // carried along with the rest.
            ShiftItems(shiftStart, actualShiftDuration, items);
            foreach (VisualItem item in items)
            {
                // Each item is inserted on its own with InsertWithoutOverlap; one whose start
                // lands inside an existing item gets index -1 from SortedIndex and is left out
                // without an error.
                InsertItem(item, TrackOperateMode.InsertWithoutOverlap);
            }

            _disableNotify = false;
            NotifyDurationChanged(DurationChangedAction.Add);
            // As in Insert, every linked source item in the track is announced, not just the new
            // ones.
            foreach (VisualItem item in Items)
            {
                SourceItem srcItem = item as SourceItem;
                if (srcItem != null && srcItem.BuddyItem != null)
                {
                    NotifyLinkageItemChanged(srcItem);
                }
            }
            UpdateForTransitionViolation();
        }

        /// <summary>
        /// Shift Move items from the specified track for the specified duration and start-time.
        /// </summary>
        /// <param name="fromTrack">The specified track</param>
        /// <param name="items">Items to insert.</param>
        /// <param name="moveOffset">The offset from the start time of first item of items passsed in to this track will move.
        /// This parameter will not be used if a value less than 0 specified.
        /// </param>
        /// <param name="shiftStart">Start time to shift items in this track.When moveOffset is greater than 0,
        /// the track to shift will starts from the smaller one of <paramref name="shiftStart"/> and item's startTime.</param>
        /// <param name="shiftDuration">The duration for a shift.
        /// If the moveOffset is greater than 0 ,the duration for a shift is ensured to be greater than or equal to item' duration.</param>
        /// <param name="sourceCopy">Create Copy</param>
        public void ShiftMove(Track fromTrack, IList<VisualItem> items, long moveOffset,
            long shiftStart, long shiftDuration, IList<VisualItem> excludedItems, bool sourceCopy = false)
        {
            if (items == null || items.Count == 0)
            {
                throw new ArgumentNullException("items", "The items are null or empty");
            }

            _disableNotify = true;
            // Span from the first item's start to the last item's end. Example: items at 200
            // (length 30) and 250 (length 20) span 250 + 20 − 200 = 70.
            long actualShiftDuration = items[items.Count - 1].StartTime + items[items.Count - 1].Duration - items[0].StartTime;

            // The shift begins at shiftStart when it is positive, otherwise at the batch's
            // destination start, moveOffset plus the first item's start. Its length is the larger
            // of shiftDuration and the span, so a shiftDuration of 50 with a span of 70 still
            // opens 70 frames. excludedItems stay where they are.
            ShiftItems((shiftStart > 0) ? shiftStart : moveOffset + items[0].StartTime,
                shiftDuration > actualShiftDuration ? shiftDuration : actualShiftDuration, excludedItems);

            // Without sourceCopy the originals leave their track: from this track through
            // RemoveItems with no left shift, or from fromTrack through its public Remove, which
            // raises that track's own events. With sourceCopy the batch is replaced by clones and
            // the originals stay.
            if (!sourceCopy)
            {
                if (fromTrack == null || this == fromTrack)
                {
                    RemoveItems(items, TrackOperateMode.InsertWithoutOverlap);
                }
                else
                {
                    fromTrack.Remove(items, TrackOperateMode.InsertWithoutOverlap);
                }
            }
            else
            {
                IList<VisualItem> tempList = new List<VisualItem>();

                foreach (VisualItem item in items)
                {
                    VisualItem sourceItem = item.Clone() as VisualItem;
                    tempList.Add(sourceItem);
                }
                items = tempList;
            }

            // moveOffset is added only after removal, so the removal finds the items at their old
            // positions.
            foreach (VisualItem item in items)
            {
                item.StartTime += moveOffset;
            }

            // InsertItems gets -1 for startTime and shiftDuration, so the items keep their
            // adjusted starts and no second shift happens; InsertWithoutOverlap drops any item
            // whose start falls inside an existing item.
            InsertItems(items, -1, -1, TrackOperateMode.InsertWithoutOverlap);

            _disableNotify = false;
            NotifyDurationChanged(DurationChangedAction.Move);
            UpdateForTransitionViolation();
        }

        /// <summary>
        /// Shift remove items from the specified startTime for the specified duration.
        /// Any item that located within the time range specified will be removed if it is not overlapped with another item.
        /// </summary>
        /// <param name="startTime">StartTime</param>
        /// <param name="offset">Duration to remove</param>
        public void ShiftRemove(long startTime, long offset)
        {
            // A locked track returns without an exception and without any notification.
            if (_isItemsLocked)
            {
                return;
            }

            _disableNotify = true;

            // The range taken out is [startTime, startTime + offset). Each item falls into one of
            // the five cases below, and the loop index is adjusted so that inserted or removed
            // entries are visited correctly.
            for (int i = 0; i < _items.Count; i++)
            {
                VisualItem item = _items[i];
                long endTime = item.StartTime + item.Duration;
                if (endTime <= startTime)
                {
                    continue;
                }

                //If there is a opertion to do, the process order is to check the start time of the item to 
                //judge if the item need be operated is before or after the specified start time then:
                //1.there is a item not to remove
                //2.if the item is overlapped with the start time, process it
                //3.if the item is not overlapped, and the item is after the start time, just to shift it left to the left a offset
                if (item.StartTime < startTime && endTime > startTime && endTime <= startTime + offset)
                {
                    // Case 1: the item ends inside the range, and a negative right-end delta of
                    // startTime − endTime pulls its end back to startTime. Example: item [0,50)
                    // with range [40,60) gets −10 and now ends at 40.
                    item.Trim(false, startTime - endTime, false);
                }
                else if (item.StartTime < startTime && endTime > startTime + offset)
                {
                    // Case 2: the item spans the whole range. It is cloned before any trim so the
                    // copy keeps the full length. The original keeps [start, startTime) and the
                    // clone keeps the part after the range. The clone, inserted at i + 1, is
                    // visited next and case 5 moves it left by offset. Example: item [0,100),
                    // range [40,60): original [0,40), clone first [60,100), then [40,80).
                    VisualItem splittedItem = item.Clone() as VisualItem;
                    item.Trim(false, startTime - endTime, false);
                    splittedItem.Trim(true, startTime + offset - item.StartTime, false);
                    splittedItem.StartTime = startTime + offset;
                    _items.Insert(i + 1, splittedItem);
                    ListUndoUnit<VisualItem>.ListInsert(this, splittedItem, i + 1);

                    SourceItem sourceItem = item as SourceItem;
                    if (sourceItem != null && sourceItem.LinkedItem != null)
                    {
                        NotifyLinkageItemChanged(splittedItem as SourceItem);
                    }
                }
                else if (item.StartTime >= startTime && endTime <= startTime + offset)
                {
                    // Case 3: the item lies wholly inside the range and is removed without
                    // shifting; i-- makes the next pass look at the item that has moved into this
                    // index.
                    RemoveItem(item, TrackOperateMode.InsertWithoutOverlap);
                    i--;
                }
                else if (item.StartTime >= startTime && item.StartTime < startTime + offset)
                {
                    // Case 4: the item starts inside the range and ends after it, so its head up
                    // to the range end is trimmed and it is moved to startTime. Example: item
                    // [50,90), range [40,60): a left trim of 10 leaves length 30, placed at
                    // [40,70).
                    long tempPos = item.StartTime;
                    item.Trim(true, startTime + offset - tempPos, false);
                    item.StartTime = startTime;
                }
                else if (item.StartTime >= startTime + offset)
                {
                    // Case 5: items starting at or after the range end move left by offset; items
                    // ending at or before startTime were skipped at the top.
                    item.StartTime -= offset;
                }
            }

            _disableNotify = false;
            NotifyDurationChanged(DurationChangedAction.Move);
            UpdateForTransitionViolation();
        }

        /// <summary>
        /// Replace the old item with the new one,this method cannot move the new item.
        /// </summary>
        /// <param name="oldItem">out item</param>
        /// <param name="newItem">to be inserted item</param>
        public void Replace(VisualItem oldItem, VisualItem newItem, bool basicEffectOnly = true)
        {
            if (oldItem == null || newItem == null)
            {
                throw new ArgumentNullException("oldItem", "The old/new item is empty");
            }

            // Placeholder items are accepted whatever their asset type.
            if ((newItem.AssetType & this.SupportedItemAssetTypes) == 0 && !(newItem is PlaceholderItem))
            {
                throw new ArgumentException("The item is not supported in this track.", "item");
            }

            // _isInReplacing stays true for the whole replacement, so code reacting to the inner
            // remove and insert can tell them apart through IsInReplacing.
            _isInReplacing = true;
            _disableNotify = true;

            if (oldItem is PlaceholderItem)
            {
                // The old placeholder's length is divided by its zoom ratio before the new item is
                // trimmed to it. Example: a duration of 300 at ZoomRatio 1.5 gives 200, so
                // newItem's end moves by 200 minus its current length.
                long duration = oldItem.Duration;
                if (oldItem.IsZoomed)
                {
                    duration = (long)(duration / oldItem.ZoomRatio);
                }
                newItem.Trim(false, duration - newItem.Duration, false);

                // newItem is wrapped: it goes into a new CompositeItem at time 0, held by a new
                // PlaceholderItem placed at the old item's start with its zoom ratio, group
                // settings and aspect ratio.
                CompositeItem compositeItem = new CompositeItem(null, FrameRate);
                // MovieWizard placeholders turn off the alpha color space and take the old
                // placeholder's aspect ratio, which is then copied to the new placeholder.
                if (oldItem.GroupType == ItemGroupType.MovieWizard)
                {
                    compositeItem.UseAlphaColorSpace = false;
                    compositeItem.AspectRatio = (oldItem as PlaceholderItem).AspectRatio;
                }
                PlaceholderItem placeholderItem = new PlaceholderItem(compositeItem, newItem.StartTime, newItem.Duration, newItem.FrameRate);
                placeholderItem.ZoomRatio = oldItem.ZoomRatio;
                placeholderItem.StartTime = oldItem.StartTime;
                placeholderItem.AspectRatio = compositeItem.AspectRatio;
                newItem.StartTime = 0;

                // The composite receives this track's undo history before newItem is added to it.
                compositeItem.UndoHistory = this.UndoHistory;
                compositeItem.Add(0, newItem);
                compositeItem.NativeMediaDuration = newItem.NativeMediaDuration;
                compositeItem.BuildBasicEffects();
                placeholderItem.GroupType = oldItem.GroupType;
                placeholderItem.GroupID = oldItem.GroupID;
                // DefaultFullName is carried over from the old placeholder; when that is empty,
                // the old FullName is used instead.
                if (!string.IsNullOrEmpty((oldItem as PlaceholderItem).DefaultFullName))
                {
                    placeholderItem.DefaultFullName = (oldItem as PlaceholderItem).DefaultFullName;
                }
                else
                {
                    placeholderItem.DefaultFullName = (oldItem as PlaceholderItem).FullName;
                }

                ReplaceItem(oldItem, placeholderItem, basicEffectOnly);
                // ReplaceItem trims to the unzoomed length, so if the result still differs from
                // the old item's duration, the placeholder's end is trimmed again to match it.
                if (oldItem.Duration != placeholderItem.Duration)
                {
                    placeholderItem.Trim(false, oldItem.Duration - placeholderItem.Duration, false);
                }
            }
            else
            {
                ReplaceItem(oldItem, newItem, basicEffectOnly);
            }
            
            _disableNotify = false;
            _isInReplacing = false;
            NotifyDurationChanged(DurationChangedAction.Replace);
            UpdateForTransitionViolation();
        }

        /// <summary>
        /// Get the previous item and the given item in this track. null will be returned if not exists.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public VisualItem GetPreviousItem(VisualItem item)
        {
            // IndexOf gives -1 for an item not in this track, which fails the index > 0 test, so
            // null is returned both for the first item and for an unknown one.
            int index = _items.IndexOf(item);
            if (index > 0)
            {
                return _items[index - 1];
            }
            return null;
        }

        /// <summary>
        /// Get the next item and the given item in this track. null will be returned if not exists.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public VisualItem GetNextItem(VisualItem item)
        {
            int index = _items.IndexOf(item);
            // The bounds test returns null both for an unknown item, whose index is -1, and for
            // the last item.
            if (index >= 0 && index < _items.Count - 1)
            {
                return _items[index + 1];
            }
            return null;
        }

        /// <summary>
        /// Get the last item in this track.
        /// </summary>
        /// <returns>The last item.</returns>
        public VisualItem GetLastItem()
        {
            if (_items.Count > 0)
            {
                return _items[_items.Count - 1];

            }
            return null;
        }

        /// <summary>
        /// Indicates if the track is in updating.
        /// </summary>
        public void BeginUpdate()
        {
            // Calls are not counted: a single EndUpdate clears the flag however many BeginUpdate
            // calls came before.
            _isInUpdating = true;
        }

        /// <summary>
        /// End the updating of the track.
        /// </summary>
        public void EndUpdate()
        {
            _isInUpdating = false;
            // Runs one repair pass, which still returns early if _disableNotify is set or no
            // started undo history is attached.
            UpdateForTransitionViolation();
        }
        #endregion
        #region Protected

        /// <summary>
        /// Insert an item from it's start time.
        /// </summary>
        /// <param name="item">Item to inert</param>
        /// <param name="mode">Insert mode for processing overlapped items</param>
        protected virtual int InsertItem(VisualItem item, TrackOperateMode mode = TrackOperateMode.InsertWithoutOverlap)
        {
            // For a video track this reads OwnerTimeline, so the track must be under a Timeline.
            // When the timeline refuses insertion the item is not added, -1 is returned and the
            // flag is left for Insert to report.
            if (TrackType.Video == Type && !OwnerTimeline.IsAllowedToInsert)
            {
                _bNotifyLimitationObjects = true;
                return -1;
            }
            // SortedIndex returns -1 when mode is InsertWithoutOverlap and the start falls inside
            // an existing item; such an item is not inserted and no exception is thrown.
            int index = SortedIndex(item.StartTime, mode);
            if (index >= 0)
            {
                _items.Insert(index, item);
                //check the following items if they should be shifted.
                UpdateFollowItemsPosition(index,mode);
                // The insert is recorded after UpdateFollowItemsPosition, which may already have
                // recorded inserts or removals of split and covered items.
                ListUndoUnit<VisualItem>.ListInsert(this,item,index);
                NotifyItemsChanged(new NotifyItemsChangedEventArgs(NotifyItemsChangedAction.Add, item));
            }
            return index;
        }

        /// <summary>
        /// Reports whether an item could be placed under OverlapAndShift without reaching past the
        /// item it would come before. It returns false when the candidate ends at or after the end
        /// of the item at its sorted index. Example: with an item at [100,150), a candidate at 80
        /// of length 80 ends at 160 and fails, while one of length 30 ends at 110 and passes. A
        /// candidate sorted after every item passes. When a video timeline refuses insertion it
        /// returns true and sets the limitation flag.
        /// </summary>
        protected virtual bool VerifyInsertItem(VisualItem item)
        {
            if (TrackType.Video == Type && !OwnerTimeline.IsAllowedToInsert)
            {
                _bNotifyLimitationObjects = true;
                return true;
            }
            int index = SortedIndex(item.StartTime, TrackOperateMode.OverlapAndShift);
            if (index >= 0 && index < _items.Count)
            {
                if (index != 0 && item.StartTime <= _items[index - 1].StartTime)
                {
                    return false;
                }

                if (item.StartTime + item.Duration >= _items[index].StartTime + _items[index].Duration)
                {
                    return false;
                }
            }

            return true;
        }

        protected virtual void InsertItems(IList<VisualItem> items, long startTime, long shiftDuration, TrackOperateMode mode)
        {
            // A positive startTime is added to each item's StartTime, so the gaps between the
            // items are kept. Example: items at 0 and 30 with startTime 100 become 100 and 130.
            // Zero or a negative value leaves them as they are.
            if (startTime > 0)
            {
                foreach (VisualItem item in items)
                {
                    item.StartTime += startTime;
                }
            }

            // InsertWithShift first opens a gap: items at or after the first new item's start move
            // right by shiftDuration or, if that is not positive, by the batch span, and an item
            // straddling that point is split. The batch is then placed into the gap with
            // InsertWithoutOverlap.
            if (TrackOperateMode.InsertWithShift == mode)
            {
                long actualShiftDuration = shiftDuration > 0 ? shiftDuration :
                    (items[items.Count - 1].StartTime + items[items.Count - 1].Duration - items[0].StartTime);
                ShiftItems(items[0].StartTime, actualShiftDuration, items);
                mode = TrackOperateMode.InsertWithoutOverlap;
            }

            // Each item is inserted separately, so an item rejected under InsertWithoutOverlap
            // does not stop the others.
            foreach (VisualItem item in items)
            {
                InsertItem(item, mode);
            }

        }

        /// <summary>
        /// Remove the item from this track,if the track mode is set to Shift also will move left following item.
        /// </summary>
        /// <param name="item">Item to remove.</param>
        protected virtual bool RemoveItem(VisualItem item, TrackOperateMode mode)
        {
            // An item not found in the track makes the method return false with nothing changed.
            int index = _items.IndexOf(item);
            if (index >= 0)
            {
                SourceItem nextSourceItem = null;
                SourceItem srcItem = item as SourceItem;

                // A removed source item with a cross fade-in and a source item before it has its
                // transition dealt with before removal.
                if (srcItem != null)
                {
                    SourceItem previousSourceItem = GetPreviousItem(item) as SourceItem;

                    TransitionItem transition = srcItem.FadeInTransition;
                    if (previousSourceItem != null && transition != null && TransitionType.Cross == transition.TransitionType)
                    {
                        // A cross transition that ends exactly at the removed item's start sits
                        // before that item, so it becomes the previous item's fade-out and the
                        // link to the removed item is dropped. Otherwise the transition is left as
                        // it is, and its CrossItem has its effect durations refreshed after the
                        // removal.
                        if (transition.StartTime + transition.Duration == item.StartTime)
                        {
                            transition.CrossItem = null;
                            transition.TransitionType = TransitionType.FadeOut;
                            previousSourceItem.FadeOutTransition = transition;
                            srcItem.FadeInTransition = null;
                        }
                        else
                        {
                            // don't touch it.
                            nextSourceItem = transition.CrossItem;
                        }
                    }
                }

                _items.RemoveAt(index);
                // The undo unit is recorded with the index the item had, so undo can put it back
                // in the same slot.
                ListUndoUnit<VisualItem>.ListRemoveAt(this, item, index);

                if (nextSourceItem != null)
                {
                    //need to update 
                    nextSourceItem.UpdateEffectsDuration();
                }

                // With InsertWithShift, the items starting at or after the removed item's start
                // move left by its length. Example: removing [100,150) moves an item at 160 to
                // 110.
                if (TrackOperateMode.InsertWithShift == mode)
                {
                    // Shift items after this item's start time.
                    ShiftItems(item.StartTime, -item.Duration, null);
                }
                NotifyItemsChanged(new NotifyItemsChangedEventArgs(NotifyItemsChangedAction.Remove, item));
                return true;
            }
            return false;
        }

        protected virtual bool RemoveItems(IList<VisualItem> items, TrackOperateMode mode)
        {
            // Enumerable.All stops at the first item for which RemoveItem returns false, so the
            // rest of the list is not processed.
            return items.All(item =>
            {
                return RemoveItem(item, mode);
            }
            );
        }

        protected virtual void MoveItems(Track fromTrack, IList<VisualItem> items, long moveOffset, TrackOperateMode mode, bool sourceCopy = false)
        {
            // In shift mode the gap is opened before the items leave their track. It starts at the
            // batch's destination start (moveOffset plus the first item's start), lasts the batch
            // span, and excludes the moved items themselves.
            if (TrackOperateMode.InsertWithShift == mode)
            {
                long shiftDuration = items[items.Count - 1].StartTime + items[items.Count - 1].Duration - items[0].StartTime;
                ShiftItems(moveOffset + items[0].StartTime, shiftDuration, items);
            }

            if (!sourceCopy)
            {
                // Within the same track the removal never shifts, so the slot just vacated stays
                // empty. From another track, fromTrack.Remove receives the caller's mode, which
                // with InsertWithShift closes the gap there.
                if (fromTrack == null || this == fromTrack)
                {
                    RemoveItems(items, TrackOperateMode.InsertWithoutOverlap);
                }
                else
                {
                    fromTrack.Remove(items, mode);
                }
            }
            else
            {
                // With sourceCopy the originals stay, and clones are offset and inserted instead.
                IList<VisualItem> tempList = new List<VisualItem>();

                foreach (VisualItem item in items)
                {
                    tempList.Add(item.Clone() as VisualItem);
                }
                items = tempList;
            }

            foreach (VisualItem item in items)
            {
                item.StartTime += moveOffset;
            }

            // InsertWithShift was already applied above, so the batch is inserted with
            // InsertWithoutOverlap to avoid shifting twice.
            InsertItems(items, -1, -1, mode != TrackOperateMode.InsertWithShift ? mode : TrackOperateMode.InsertWithoutOverlap);
        }

        protected virtual bool CutItem(VisualItem item, long cutTime)
        {
            if (item != null && _items.Contains(item))
            {
                // The cut must be strictly inside the item; a time at its start, at its end or
                // outside it returns false with no change.
                if (cutTime <= item.StartTime || cutTime >= item.StartTime + item.Duration)
                {
                    return false;
                }

                // IsInCutting is true only while the clone is being made and inserted.
                IsInCutting = true;

                int index = _items.IndexOf(item);
                // The clone is taken before the original is shortened, so it still covers the full
                // length. Example: item [100,150) cut at 120: the original's duration changes by
                // 120 − 150 to 20, offset is 20, and the clone starts at 120 with 50 − 20 = 30
                // frames.
                VisualItem splitItem = item.Clone() as VisualItem;
                long oldEndTime = item.StartTime + item.Duration;

                item.Duration += cutTime - oldEndTime;
                
                long offset = cutTime - item.StartTime;
                splitItem.StartTime = cutTime;
                splitItem.Duration -= offset;

                // The second half goes right after the original, which keeps _items in order, and
                // the insert is recorded for undo.
                _items.Insert(index + 1, splitItem);
                ListUndoUnit<VisualItem>.ListInsert(this, splitItem, index + 1);

                SourceItem srcItem = item as SourceItem;
                if (srcItem != null && srcItem.LinkedItem != null)
                {
                    NotifyLinkageItemChanged(splitItem as SourceItem);
                }

                NotifyItemsChanged(new NotifyItemsChangedEventArgs(NotifyItemsChangedAction.Add, splitItem));

                IsInCutting = false;
                return true;
            }

            return false;
        }

        protected virtual void ShiftItems(long startTime, long shiftOffset, IList<VisualItem> excludedItems)
        {
            // Every item not in excludedItems is checked in list order; shiftOffset may be
            // negative, as RemoveItem uses it to close a gap.
            for (int i = 0; i < Items.Count; i++)
            {
                VisualItem item = Items[i];
                if (excludedItems != null && excludedItems.Contains(item))
                {
                    continue;
                }
                
                // An item straddling startTime is split there: a clone keeps the part from
                // startTime on and is inserted at i + 1, and the original keeps the part before.
                // The clone is visited on the next pass and shifted, because its start equals
                // startTime. Example: item [0,100), startTime 40, offset 30: original [0,40),
                // clone [40,100), then [70,130).
                if (startTime > item.StartTime && startTime < item.StartTime + item.Duration)
                {
                    VisualItem clonedItem = item.Clone() as VisualItem;
                    
                    // If the following source item's cross fade-in pointed at this item, it is
                    // moved to the clone, which becomes that item's new neighbor.
                    SourceItem sourceItemAfterItem = i == Items.Count - 1 ? null : Items[i + 1] as SourceItem;
                    if (sourceItemAfterItem != null && sourceItemAfterItem.FadeInTransition != null &&
                        TransitionType.Cross == sourceItemAfterItem.FadeInTransition.TransitionType && sourceItemAfterItem.FadeInTransition.CrossItem == item as SourceItem)
                    {
                        sourceItemAfterItem.FadeInTransition.CrossItem = clonedItem as SourceItem;
                    }
                    
                    clonedItem.Trim(true, startTime - item.StartTime, false);
                    clonedItem.StartTime = startTime;
                    _items.Insert(i + 1, clonedItem);
                    ListUndoUnit<VisualItem>.ListInsert(this,clonedItem,i+1);

                    SourceItem sourceItem = item as SourceItem;
                    if (sourceItem != null && sourceItem.LinkedItem != null)
                    {
                        NotifyLinkageItemChanged(clonedItem as SourceItem); 
                    }

                    // offset is startTime minus the old end, a negative value that pulls the
                    // original's end back to startTime.
                    long offset = startTime - (item.StartTime + item.Duration);
                    
                    item.Trim(false, offset, false);

                    NotifyItemsChanged(new NotifyItemsChangedEventArgs(NotifyItemsChangedAction.Add, clonedItem));
                }
                else if (item.StartTime >= startTime)
                {
                    // Items starting exactly at startTime move as well; items ending at or before
                    // it stay.
                    item.StartTime += shiftOffset;
                }
            }
        }

        /// <summary>
        /// Replace the old item with the new one at the same position, keeping its transitions and effects.
        /// </summary>
        /// <param name="oldItem">Item to replace.</param>
        /// <param name="newItem">Item to insert.</param>
        private void ReplaceItem(VisualItem oldItem, VisualItem newItem, bool basicEffectOnly = true)
        {
            // The next item's cross transition is captured before the old item is removed, because
            // RemoveItem handles only the removed item's own fade-in, and this link must later
            // point at the new item.
            SourceItem nextSourceItem = GetNextItem(oldItem) as SourceItem;
            TransitionItem crossTransition = null;
            if (nextSourceItem != null && nextSourceItem.FadeInTransition != null &&
                nextSourceItem.FadeInTransition.TransitionType == TransitionType.Cross &&
                nextSourceItem.FadeInTransition.CrossItem == oldItem)
            {
                crossTransition = nextSourceItem.FadeInTransition;
            }

            // If the old item is not in this track, nothing is changed.
            if (RemoveItem(oldItem, TrackOperateMode.InsertWithoutOverlap))
            {
                newItem.StartTime = oldItem.StartTime;
                // The new item takes the old start and is trimmed to the old length, divided by
                // ZoomRatio when zoomed, and is then inserted without overlap into the freed slot.
                long oldDuration = oldItem.IsZoomed ? (long)(oldItem.Duration / oldItem.ZoomRatio) : oldItem.Duration;
                newItem.Trim(false, oldDuration - newItem.Duration, false);
                InsertItem(newItem, TrackOperateMode.InsertWithoutOverlap);

                SourceItem oldSourceItem = oldItem as SourceItem;
                SourceItem newSourceItem = newItem as SourceItem;
                if (oldSourceItem != null && newSourceItem != null)
                {
                    // The old fade-in moves to the new item and is shortened to the new item's
                    // length if it is longer.
                    if (oldSourceItem.FadeInTransition != null)
                    {
                        TransitionItem fadeInTransition = oldSourceItem.FadeInTransition;
                        if (fadeInTransition.Duration > newSourceItem.Duration)
                        {
                            fadeInTransition.Duration = newSourceItem.Duration;
                        }
                        newSourceItem.FadeInTransition = fadeInTransition;
                    }

                    if (oldSourceItem.FadeOutTransition != null)
                    {
                        TransitionItem fadeOutTransition = oldSourceItem.FadeOutTransition;
                        // A fade-out that no longer ends at the new item's end is refitted. If it
                        // is longer than the item it covers the whole item; otherwise it keeps its
                        // length and is moved to end there. Example: a new item [100,160) with a
                        // 20-frame fade-out gets start 140.
                        if (fadeOutTransition.StartTime + fadeOutTransition.Duration != newSourceItem.StartTime + newSourceItem.Duration)
                        {
                            if (fadeOutTransition.Duration > newSourceItem.Duration)
                            {
                                fadeOutTransition.StartTime = newSourceItem.StartTime;
                                fadeOutTransition.Duration = newSourceItem.Duration;
                            }
                            else
                            {
                                fadeOutTransition.StartTime = newSourceItem.StartTime + newSourceItem.Duration - oldSourceItem.FadeOutTransition.Duration;
                            }
                        }
                        newSourceItem.FadeOutTransition = fadeOutTransition;
                    }

                    // The next item's cross transition now crosses from the new item.
                    if (crossTransition != null)
                    {
                        crossTransition.CrossItem = newSourceItem;
                        nextSourceItem.FadeInTransition = crossTransition;
                    }

                    // Effects are copied last, and basicEffectOnly is passed straight to
                    // CopyEffectsFrom.
                    newSourceItem.CopyEffectsFrom(oldSourceItem, basicEffectOnly);
                }
            }
        }
        #endregion
        #region IUndoableList Members

        /// <summary>
        /// These IUndoableList members replay list edits for the undo system. They change _items
        /// directly, record nothing, and raise DurationChanged but not ItemsChanged; no validation
        /// or transition repair runs.
        /// </summary>
        void IUndoableList<VisualItem>.Insert(int index, VisualItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            _items.Insert(index, item);
            NotifyDurationChanged(DurationChangedAction.Add);
        }

        void IUndoableList<VisualItem>.Insert(IList<int> indexes, IList<VisualItem> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            int count = items.Count;
            for (int i = 0; i < count; i++)
            {
                // Items are inserted in list order, so each index must be valid for the list as it
                // stands after the earlier inserts.
                _items.Insert(indexes[i], items[i]);
            }
            NotifyDurationChanged(DurationChangedAction.Add);
        }

        void IUndoableList<VisualItem>.RemoveAt(int index)
        {
            _items.RemoveAt(index);
            NotifyDurationChanged(DurationChangedAction.Remove);
        }

        void IUndoableList<VisualItem>.RemoveAt(IList<int> indexes)
        {
            // Indexes are removed from last to first, so with ascending indexes each removal
            // leaves the remaining ones pointing at the right entries.
            for (int i = indexes.Count - 1; i >= 0; i--)
            {
                _items.RemoveAt(indexes[i]);
            }
            NotifyDurationChanged(DurationChangedAction.Remove);
        }

        void IUndoableList<VisualItem>.Replace(int index, VisualItem item)
        {
            _items[index] = item;
            NotifyDurationChanged(DurationChangedAction.Replace);
        }

        void IUndoableList<VisualItem>.Replace(int startIndex, IList<VisualItem> items)
        {
            int count = items.Count;
            for (int i = 0; i < count; i++)
            {
                _items[startIndex + i] = items[i];
            }
            NotifyDurationChanged(DurationChangedAction.Replace);
        }

        void IUndoableList<VisualItem>.Move(int newIndex, int oldIndex)
        {
            VisualItem temp= Items[oldIndex];
            // newIndex applies to the list after the item has been taken out.
            _items.RemoveAt(oldIndex);
            _items.Insert(newIndex, temp);
            NotifyDurationChanged(DurationChangedAction.Move);
        }

        void IUndoableList<VisualItem>.Move(IList<int> newIndexes, IList<int> oldIndexes)
        {
            if (newIndexes.Count != oldIndexes.Count)
            {
                throw new ArgumentOutOfRangeException("newIndexes", "The count of newIndexes & the count of oldIndexex must be the same");
            }
            int count = newIndexes.Count;
            IList<VisualItem> removedItems = new List<VisualItem>();

            // Takes count items out at the position of the first old index, which yields the
            // consecutive run of items starting there, then inserts them one by one at newIndexes
            // in order.
            for (int i = 0; i < count; i++)
            {
                removedItems.Add(Items[oldIndexes[0]]);
                _items.RemoveAt(oldIndexes[0]);
            }

            for (int i = 0; i < count; i++)
            {
                _items.Insert(newIndexes[i], removedItems[i]);
            }
            NotifyDurationChanged(DurationChangedAction.Move);
        }

        void IUndoableList<VisualItem>.Clear()
        {
            // Before clearing, each item is detached from OnItemDurationChanged and told to drop
            // its asset reference, and each IVideoTrackItem lowers the timeline's
            // InsertedSourceCount by one.
            foreach (VisualItem item in _items)
            {
                item.DurationChanged -= OnItemDurationChanged;
                item.UpdateAssetReference(false);
                if (item is IVideoTrackItem)
                {
                    OwnerTimeline.InsertedSourceCount -= 1;
                }
            }

            _items.Clear();
            NotifyDurationChanged(DurationChangedAction.Replace);
        }

        #endregion
        #region Operation's Helper functions

        /// <summary>
        /// Get the index with the specific time (the start time of item in this track).
        /// </summary>
        /// <param name="startTime">Start-time of an item.</param>
        /// <returns>
        /// if the startTime is fit for adding to order list.returns the position he should be
        /// returns -1 if it is overlapped with a exiting item
        /// </returns>
        private int SortedIndex(long startTime, TrackOperateMode mode)
        {
            // Walks the ordered items and returns the first index whose item starts after
            // startTime; in modes other than InsertWithoutOverlap an equal start also counts,
            // placing the new item before that one. Under InsertWithoutOverlap it returns -1 when
            // startTime falls inside an item's [start, end). Example with items [0,50) and
            // [100,150): 60 gives 1, 120 gives -1, 160 gives 2. An empty track gives 0.
            int index = -1;
            int count = _items.Count;
            if (count == 0)
            {
                index = 0;
            }
            else
            {
                int i = 0;
                for (; i < count; i++)
                {
                    VisualItem item = _items[i];

                    if (TrackOperateMode.InsertWithoutOverlap == mode && (startTime >= item.StartTime && startTime < item.StartTime + item.Duration))
                    {
                        break;
                    }
                    if (startTime < item.StartTime || (TrackOperateMode.InsertWithoutOverlap != mode && startTime == item.StartTime))
                    {
                        index = i;
                        break;
                    }
                }
                // The loop passed every item without a match, so the new item goes last; under
                // InsertWithoutOverlap this holds only if it starts at or after the last item's
                // end.
                if (i >= count)
                {
                    if (TrackOperateMode.InsertWithoutOverlap != mode || startTime >= _items[count - 1].StartTime + _items[count - 1].Duration)
                    {
                        index = count;
                    }
                }
            }

            return index;
        }

        /// <summary>
        /// Notify that the item's duration is changed.
        /// </summary>
        /// <param name="action"></param>
        protected void NotifyDurationChanged(DurationChangedAction action)
        {
            if (DurationChanged != null)
            {
                // The event carries only the action; both numeric arguments are 0.
                DurationChangedEventArgs e = new DurationChangedEventArgs(action, 0, 0);
                DurationChanged(this, e);
            }
        }

        internal void OnItemDurationChanged(object sender, DurationChangedEventArgs e)
        {
            // Forwards an item's duration change as the track's own event, then runs transition
            // repair, which is skipped while _disableNotify or _isInUpdating is set.
            NotifyDurationChanged(e.Action);
            UpdateForTransitionViolation();
        }

        protected void NotifyLinkageItemChanged(SourceItem sourceItem)
        {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot leave a null delegate.
            LinkageItemChangedEventHandler handler = LinkageItemChanged;
            if (handler != null)
            {
                handler(this, new LinkageItemChangedEventArgs(sourceItem));
            }
        }

        private void NotifyItemsChanged(NotifyItemsChangedEventArgs e)
        {
            NotifyItemsChangedEventHandler handler = ItemsChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void RemoveAllItems()
        {
            // Removes from the end so no entry has to move; each removal goes through RemoveItem
            // with InsertWithoutOverlap, so it is recorded for undo and nothing shifts.
            while (Items.Count > 0)
            {
                RemoveItem(Items[Items.Count - 1], TrackOperateMode.InsertWithoutOverlap);
            }
        }

        /// <summary>
        /// Resolves overlaps after _items[index] has just been inserted, in the way the mode asks
        /// for.
        /// </summary>
        protected virtual void UpdateFollowItemsPosition(int index, TrackOperateMode mode)
        {
            long currentStartTime = _items[index].StartTime;
            long currentDuration = _items[index].Duration;

            if (TrackOperateMode.InsertWithoutOverlap == mode)
            {
                // The time range to check is the time range of the item after insertion and
                // the item following it and the next item in timeline.
                if (index + 1 < _items.Count && _items[index].StartTime + _items[index].Duration > _items[index + 1].StartTime)
                {
                    // InsertWithoutOverlap: if the new item runs into the next one, the new item's
                    // own end is trimmed back to the next item's start. Example: new [60,110)
                    // before an item at 100 gives trimOffset 50 − 40 = 10, and the new item then
                    // ends at 100.
                    long trimOffset = _items[index].Duration - (_items[index + 1].StartTime - _items[index].StartTime);
                    _items[index].Trim(false, -trimOffset, false);
                    return;
                }
            }
            else if (TrackOperateMode.InsertWithShift == mode)
            {
                // InsertWithShift: a previous item overlapping the new start is split around the
                // new item, then every later item moves right by the new item's length.
                int nextIndex = index + 1;
                if (index > 0)
                {
                    long currentAdjCliipEndTime = _items[index - 1].StartTime + _items[index - 1].Duration;
                    if (currentStartTime < currentAdjCliipEndTime)
                    {
                        // The clone is taken before the previous item is trimmed, so it still
                        // holds the full range. Example: previous [0,100), new [40,60): the
                        // previous item becomes [0,40), and the clone is left-trimmed by 100 − 60
                        // = 40 and placed at 60, giving [60,120), the old tail moved right by 20.
                        VisualItem splitItem = _items[index - 1].Clone() as VisualItem;
                        long trimOffset = _items[index - 1].Duration - (_items[index].StartTime - _items[index - 1].StartTime);

                        _items[index - 1].Trim(false, -trimOffset, false);

                        SourceItem sourceItemAfterItem = GetNextItem(_items[index]) as SourceItem;
                        if (sourceItemAfterItem != null && sourceItemAfterItem.FadeInTransition != null &&
                            TransitionType.Cross == sourceItemAfterItem.FadeInTransition.TransitionType &&
                            sourceItemAfterItem.FadeInTransition.CrossItem == _items[index - 1] as SourceItem)
                        {
                            sourceItemAfterItem.FadeInTransition.CrossItem = splitItem as SourceItem;
                        }

                        splitItem.Trim(true, splitItem.Duration - (currentAdjCliipEndTime - currentStartTime), false);
                        splitItem.StartTime = currentStartTime + currentDuration;
                        _items.Insert(index + 1, splitItem);
                        ListUndoUnit<VisualItem>.ListInsert(this, splitItem, index + 1);
                        SourceItem sourceItem = _items[index - 1] as SourceItem;
                        if (sourceItem != null && sourceItem.LinkedItem != null)
                        {
                            NotifyLinkageItemChanged(splitItem as SourceItem);
                        }

                        // The clone already sits after the new item, so the shift loop starts past
                        // it.
                        nextIndex++;
                    }
                }

                for (; nextIndex < _items.Count; nextIndex++)
                {
                    _items[nextIndex].StartTime += currentDuration;
                }
                return;
            }
            else
            {
                // Other modes overwrite: a previous item overlapping the new start is cut back, or
                // split around the new item if it covers it. Following items inside the new range
                // are trimmed at their head or removed, and nothing is moved.
                IList<VisualItem> removedItems = new List<VisualItem>();
                IList<int> removedIndex = new List<int>();

                if (index > 0)
                {
                    //first trim left
                    long currentAdjCliipEndTime = _items[index - 1].StartTime + _items[index - 1].Duration;

                    if (currentStartTime < currentAdjCliipEndTime)
                    {
                        VisualItem splitItem = null;
                        // A split is needed only when the previous item ends after the new item
                        // ends. Example: previous [0,100), new [40,60): the previous item becomes
                        // [0,40), and the clone is left-trimmed by 60 to give [60,100).
                        if (currentStartTime + currentDuration < currentAdjCliipEndTime)
                        {
                            // Item can be split to two parts.
                            splitItem = _items[index - 1].Clone() as VisualItem;

                            SourceItem sourceItemAfterItem = GetNextItem(_items[index]) as SourceItem;
                            if (sourceItemAfterItem != null && sourceItemAfterItem.FadeInTransition != null &&
                                TransitionType.Cross == sourceItemAfterItem.FadeInTransition.TransitionType &&
                                sourceItemAfterItem.FadeInTransition.CrossItem == _items[index - 1] as SourceItem)
                            {
                                sourceItemAfterItem.FadeInTransition.CrossItem = splitItem as SourceItem;
                            }
                        }


                        VisualItem item = _items[index - 1];
                        long trimOffset = (item.Duration - (_items[index].StartTime - item.StartTime));

                        item.Trim(false, -trimOffset, false);

                        if (splitItem != null)
                        {
                            long originalStartTime = splitItem.StartTime;
                            splitItem.Trim(true, currentStartTime + currentDuration - originalStartTime, false);

                            splitItem.StartTime = currentStartTime + currentDuration;

                            _items.Insert(index + 1, splitItem);
                            ListUndoUnit<VisualItem>.ListInsert(this, splitItem, index);
                            SourceItem sourceItem = item as SourceItem;
                            if (sourceItem != null && sourceItem.LinkedItem != null)
                            {
                                NotifyLinkageItemChanged(splitItem as SourceItem);
                            }
                            NotifyItemsChanged(new NotifyItemsChangedEventArgs(NotifyItemsChangedAction.Add, splitItem));
                        }
                    }
                }

                //then delete all items within this time range
                for (int i = index + 1; i < _items.Count; i++)
                {
                    // An item starting at or after the new end is outside the range, and because
                    // of the ordering so are all later ones.
                    if (_items[i].StartTime >= currentStartTime + currentDuration)
                    {
                        break;
                    }


                    if (_items[i].StartTime >= currentStartTime && _items[i].StartTime < currentStartTime + currentDuration)
                    {
                        // An item that starts inside the range but ends after it loses its head up
                        // to the new end and starts there; no later item can overlap, so the scan
                        // stops.
                        if (_items[i].StartTime + _items[i].Duration > currentStartTime + currentDuration)
                        {
                            long originalStartTime = _items[i].StartTime;
                            _items[i].Trim(true, currentStartTime + currentDuration - originalStartTime, false);
                            _items[i].StartTime = currentStartTime + currentDuration;
                            break;
                        }
                    }


                    // Items ending inside the range are collected and removed only after the scan,
                    // so the loop's indexes stay valid while it runs.
                    if (_items[i].StartTime + _items[i].Duration <= currentStartTime + currentDuration)
                    {
                        removedItems.Add(Items[i]);
                        removedIndex.Add(i - 1);
                    }
                }

                foreach (VisualItem item in removedItems)
                {
                    if (item is SourceItem)
                    {
                        SourceItem curItem = item as SourceItem;
                        // A mutual link between a removed source item and its LinkedItem is broken
                        // on both sides.
                        if (curItem != null && curItem.LinkedItem != null && curItem.LinkedItem.LinkedItem == curItem)
                        {
                            curItem.LinkedItem.LinkedItem = null;
                            curItem.LinkedItem = null;
                        }
                    }

                    _items.Remove(item);
                }

                if (removedIndex.Count > 0)
                {
                    // All removals are recorded as one undo unit and announced in one ItemsChanged
                    // event.
                    ListUndoUnit<VisualItem>.ListRemoveAt(this, removedItems, removedIndex);
                    NotifyItemsChanged(new NotifyItemsChangedEventArgs(NotifyItemsChangedAction.Remove, null, removedItems));
                }
            }
        }
        #endregion

        private long GetFirstFrame(bool isSourceOnly)
        {
            // Returns 0 for a hidden track, an empty track, or hidden items when only source items
            // count; otherwise the first item's start, which is the earliest because _items is
            // kept in order.
            if (IsVisible == false || (isSourceOnly == true && IsItemsVisible == false) || _items.Count == 0)
            {
                return 0;
            }

            return _items[0].StartTime;
        }

        private long GetDuration(bool withInvisibleItems)
        {
            if (IsVisible == false || (withInvisibleItems == false && IsItemsVisible == false) || _items.Count == 0)
            {
                return 0;
            }

            // The end of the last item in list order. Example: items [100,150) and [200,250) give
            // 250.
            VisualItem lastItem = _items[_items.Count - 1];
            return lastItem.StartTime + lastItem.Duration;
        }

        protected void UpdateForTransitionViolation()
        {
            // Repair is skipped while _disableNotify is set, between BeginUpdate and EndUpdate, or
            // when no started undo history is attached, so a track outside an undo session never
            // has its transitions rewritten here.
            if (_disableNotify || _isInUpdating || UndoHistory == null || !UndoHistory.IsStarted)
                return;

            // Holds each transition already changed in this pass; the checks against it stop any
            // transition from being rewritten twice as the walk moves from item to item.
            IList<TransitionItem> transitions = new List<TransitionItem>(_items.Count);

            for (int i = 0; i < _items.Count; i++)
            {
                SourceItem sourceItem = _items[i] as SourceItem;

                if (sourceItem != null)
                {
                    //update Fade-In and Cross transition's type
                    if (sourceItem.FadeInTransition != null)
                    {
                        SourceItem previousSourceItem = i == 0 ? null : _items[i - 1] as SourceItem;

                        if (sourceItem.FadeInTransition.TransitionType == TransitionType.Cross)
                        {
                            // A cross fade-in that starts at the item's start, with no source item
                            // ending exactly there, has nothing to cross from. It becomes a plain
                            // fade-in, and its old CrossItem has its effect durations refreshed
                            // and is then unlinked.
                            if (sourceItem.FadeInTransition.StartTime == sourceItem.StartTime &&
                                //Case 1: there is no item before the source item and the transition is Cross
                                //Case 2: the source item's previous item is not overlap with it, this may because of ReplaceItem method
                                (previousSourceItem == null || (previousSourceItem != null && previousSourceItem.StartTime + previousSourceItem.Duration != sourceItem.StartTime)))
                            {
                                //transitions only include the same reference created in below lines of code.
                                if (!transitions.Contains(sourceItem.FadeInTransition))
                                {
                                    sourceItem.FadeInTransition.TransitionType = TransitionType.FadeIn;
                                    
                                    if (sourceItem.FadeInTransition.CrossItem != null)
                                    {
                                        sourceItem.FadeInTransition.CrossItem.UpdateEffectsDuration();
                                        sourceItem.FadeInTransition.CrossItem = null;
                                    }
                                    transitions.Add(sourceItem.FadeInTransition);
                                }
                            }

                            // When the previous source item does not end at this item's start, an
                            // unhandled cross fade-in either becomes that item's fade-out, if it
                            // ends exactly where that item ends, or is dropped. Example: previous
                            // ends at 200 and the transition covers [180,200), so it becomes the
                            // previous item's fade-out.
                            if (previousSourceItem != null && previousSourceItem.StartTime + previousSourceItem.Duration != sourceItem.StartTime &&
                                //transitions only include the same reference created in below lines of code.
                                !transitions.Contains(sourceItem.FadeInTransition))
                            {
                                if (previousSourceItem.StartTime + previousSourceItem.Duration ==
                                    sourceItem.FadeInTransition.StartTime + sourceItem.FadeInTransition.Duration)
                                {
                                    previousSourceItem.FadeOutTransition = sourceItem.FadeInTransition;
                                    previousSourceItem.FadeOutTransition.TransitionType = TransitionType.FadeOut;
                                    sourceItem.FadeInTransition = null;
                                    transitions.Add(previousSourceItem.FadeOutTransition);
                                }
                                else
                                {
                                    sourceItem.FadeInTransition = null;
                                }
                            }
                            else
                            {
                                // Otherwise an unhandled cross fade-in whose CrossItem is not the
                                // previous source item is dropped.
                                if (!transitions.Contains(sourceItem.FadeInTransition) &&
                                    sourceItem.FadeInTransition.CrossItem != previousSourceItem)
                                {
                                    sourceItem.FadeInTransition = null;
                                }
                            }
                        }
                        else if (sourceItem.FadeInTransition.TransitionType == TransitionType.FadeIn)
                        {
                            //change FadeIn transition to cross transition.
                            if (previousSourceItem != null && previousSourceItem.FadeOutTransition == null &&
                                previousSourceItem.StartTime + previousSourceItem.Duration == sourceItem.StartTime &&
                                //transitions only include the same reference created in below lines of code.
                                !transitions.Contains(sourceItem.FadeInTransition) && 
                                sourceItem.FadeInTransition.AudioFadeType != AudioFadeType.FadeIn)
                            {
                                // A plain fade-in becomes a cross from the previous source item
                                // when that item ends exactly at this item's start and has no
                                // fade-out, and the fade-in's AudioFadeType is not FadeIn.
                                sourceItem.FadeInTransition.CrossItem = previousSourceItem;
                                sourceItem.FadeInTransition.TransitionType = TransitionType.Cross;
                                transitions.Add(sourceItem.FadeInTransition);
                            }
                        }
                    }

                    SourceItem nextSourceItem = i == _items.Count - 1 ? null : _items[i + 1] as SourceItem;
                    if (nextSourceItem != null)
                    {
                        //Update Fade-Out to Cross transition
                        if (sourceItem.FadeOutTransition != null && nextSourceItem.FadeInTransition == null &&
                            //The case should be overlap by the director, from replace something else.
                            nextSourceItem.StartTime == sourceItem.FadeOutTransition.StartTime + sourceItem.FadeOutTransition.Duration &&
                            //transitions only include the same reference created in below lines of code.
                            !transitions.Contains(sourceItem.FadeOutTransition) && 
                             sourceItem.FadeOutTransition.AudioFadeType!= AudioFadeType.FadeOut)
                        {
                            // A fade-out ending exactly where the next source item starts is moved
                            // to that item as a cross fade-in from this item. This happens only
                            // when the next item has no fade-in and the AudioFadeType is not
                            // FadeOut.
                            nextSourceItem.FadeInTransition = sourceItem.FadeOutTransition;
                            nextSourceItem.FadeInTransition.CrossItem = sourceItem;
                            nextSourceItem.FadeInTransition.TransitionType = TransitionType.Cross;
                            sourceItem.FadeOutTransition = null;
                            transitions.Add(nextSourceItem.FadeInTransition);
                        }

                        //Update Cross transition's structure int transition
                        if (nextSourceItem.FadeInTransition != null && sourceItem.FadeInTransition != null &&
                            //The case should be overlap by the director, from replace something else.
                            nextSourceItem.FadeInTransition.StartTime < sourceItem.FadeInTransition.StartTime + sourceItem.FadeInTransition.Duration &&
                            //transitions only include the same reference created in below lines of code.
                            !transitions.Contains(nextSourceItem.FadeInTransition)) 
                        {
                            // If the next item's fade-in starts before this item's fade-in ends,
                            // its head is trimmed so it starts there. Example: this fade-in
                            // [100,130) and a next fade-in starting at 120: trimmed by 10 to start
                            // at 130.
                            nextSourceItem.FadeInTransition.Trim(true,
                                sourceItem.FadeInTransition.StartTime + sourceItem.FadeInTransition.Duration - nextSourceItem.FadeInTransition.StartTime, false);
                            transitions.Add(nextSourceItem.FadeInTransition);
                        }
                        else if (nextSourceItem.FadeInTransition != null &&
                            //The case should be overlap by the director, from replace something else.
                            nextSourceItem.FadeInTransition.StartTime < sourceItem.StartTime &&
                            //transitions only include the same reference created in below lines of code.
                            !transitions.Contains(nextSourceItem.FadeInTransition))
                        {
                            // Otherwise a next fade-in that starts before this item's start is
                            // trimmed to begin at that start.
                            nextSourceItem.FadeInTransition.Trim(true, sourceItem.StartTime - nextSourceItem.FadeInTransition.StartTime, false);
                            transitions.Add(nextSourceItem.FadeInTransition);
                        }
                    }
                }
            }
        }

        #region IUndoableObject

        public History UndoHistory
        {
            get 
            {
                // Null when never set or when the History has been collected.
                if (_undoHistory == null || !_undoHistory.IsAlive)
                {
                    return null;
                }

                return _undoHistory.Target as History;

            }
            set
            {
                // Assigning null still creates a WeakReference whose Target is null, so the getter
                // then returns null.
                _undoHistory = new WeakReference(value);
            }
        }
        #endregion

        #region Private Class ItemCollection
        /// <summary>
        /// ObservableCollection that tells TrackHelper about each change before CollectionChanged
        /// subscribers such as bound views hear of it.
        /// </summary>
        private class ItemCollection : ObservableCollection<VisualItem>
        {
            public ItemCollection(Track track)
            {
                this.Track = track;
            }

            protected override void ClearItems()
            {
                // Clear raises Reset without old items, so the current contents are passed to
                // TrackHelper as the old items before they are cleared.
                Internal.TrackHelper.ProcessItemCollectionChanged(this.Track, null, this);
                base.ClearItems();
            }

            protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                switch (e.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                        {
                            // Each of the five actions forwards its new and old items to
                            // TrackHelper first; base.OnCollectionChanged then raises
                            // CollectionChanged, so the helper has finished before subscribers
                            // run.
                            Internal.TrackHelper.ProcessItemCollectionChanged(this.Track, e.NewItems, e.OldItems);
                        }
                        break;
                    default:
                        break;
                }

                base.OnCollectionChanged(e);
            }

            private Track Track { get; set; }
        }
        #endregion
    }
}
