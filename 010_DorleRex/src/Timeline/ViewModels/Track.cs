/*
 * A timeline track: it keeps an ordered collection of VisualItems and the selection state for
 * them, and it passes each add, delete and effect change to the FilePlaybackController. Each
 * item's Position is its 1-based index in Items, and the add, delete and reorder methods adjust
 * the Positions of neighbouring items to keep that true. Subclasses supply CreateItem and the
 * empty hooks for item added, deleted, split, drag and undo. AddItemCommand runs CanAddNewItem,
 * then AddNewItem, which calls CreateItem, and then selects the result and moves playback to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DorleRex.Helper;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DorleRex.Playback;

namespace DorleRex.Timeline.ViewModels
{
    public class Track : INotifyPropertyChanged
    {
        /// <summary>
        /// Both fields stay null when the parameterless constructor is used. AddItem, DeleteItem,
        /// UpdateItemCount and the add command dereference them and would throw in that case.
        /// </summary>
        protected FilePlaybackController playbackController;
        protected TimelineViewModel timelineViewModel;
        public TimelineViewModel TimelineViewModel
        {
            get { return timelineViewModel; }
        }

        private ObservableCollection<VisualItem> items = new ObservableCollection<VisualItem>();
        public ObservableCollection<VisualItem> Items
        {
            get { return items; }
        }

        /// <summary>
        /// SelectItems holds every selected item. SelectItem is the one selected most recently, and
        /// FirstSelectedItem is the item that started the current selection.
        /// </summary>
        private ObservableCollection<VisualItem> selectItems = new ObservableCollection<VisualItem>();
        public ObservableCollection<VisualItem> SelectItems
        {
            get { return selectItems; }
        }

        private VisualItem selectItem;
        /// <summary>
        /// A real change notifies bindings and then calls the OnSelectedItemChanged hook for
        /// subclasses.
        /// </summary>
        public VisualItem SelectItem
        {
            get
            {
                return selectItem;
            }
            set
            {
                if (selectItem != value)
                {
                    selectItem = value;
                    OnPropertyChanged("SelectItem");
                    OnSelectedItemChanged();
                }
            }
        }

        public VisualItem FirstSelectedItem { get; set; }

        private ObservableCollection<VisualItem> dragItems = new ObservableCollection<VisualItem>();
        public ObservableCollection<VisualItem> DragItems
        {
            get { return dragItems; }
        }

        private bool isShow;
        public bool IsShow
        {
            get
            {
                return isShow;
            }

            set
            {
                if (isShow != value)
                {
                    isShow = value;
                    OnPropertyChanged("IsShow");
                }
            }
        }

        public bool NoItem
        {
            get
            {
                return Items.Count() == 0;
            }
        }

        /// <summary>
        /// Two seconds (20,000,000 TimeSpan ticks) converted to a frame count at the timeline frame
        /// rate. AddNewItem converts it back to ticks.
        /// </summary>
        public virtual long NewItemDuration
        {
            get { return RefTime.DurationToFrameCount(TimeSpan.FromSeconds(2.0).Ticks, timelineViewModel.FrameRate); }
        }

        public virtual bool IsSupportMultiSelect { get; set; }


        public Track() { }
        public Track(FilePlaybackController playbackController, TimelineViewModel timelineViewModel)
        {
            this.playbackController = playbackController;
            this.timelineViewModel = timelineViewModel;
        }

        #region Operations
        public virtual void Reset()
        {
            Items.Clear();
            ClearAllSelectors();
            UpdateItemCount();
        }

        public virtual void UpdateItemCount()
        {
            OnPropertyChanged("NoItem");
            TimelineViewModel.UpdateAddTooltip();
        }

        public virtual void OnSelectedItemChanged()
        {
        }

        /// <summary>
        /// Selecting sets FirstSelectedItem only when nothing was current, adds the item without
        /// duplicates and makes it SelectItem. Deselecting removes it; if it was current, the last
        /// remaining selection becomes current. For example, select A and then B: First is A and
        /// current is B. Deselect B: current is A, the count is 1, so First is A.
        /// </summary>
        public virtual void SetSelector(VisualItem item, bool isSelected = true, bool isSetPos = true)
        {
            if (isSelected)
            {
                if (SelectItem == null)
                    FirstSelectedItem = item;
                item.IsSelected = true;
                if (!SelectItems.Contains(item))
                    SelectItems.Add(item);

                SelectItem = item;
            }
            else
            {
                item.IsSelected = false;
                SelectItems.Remove(item);
                if (SelectItems.Count <= 0)
                {
                    SelectItem = null;
                }
                else if (SelectItem == item)
                {
                    SelectItem = SelectItems.ElementAt(SelectItems.Count - 1);
                }
            }

            if (SelectItems.Count == 1)
            {
                FirstSelectedItem = SelectItem;
            }
            else if (SelectItems.Count == 0)
            {
                FirstSelectedItem = null;
            }
        }

        /// <summary>
        /// Iterates over a copy, because SetSelector removes items from SelectItems and changing a
        /// collection during foreach throws.
        /// </summary>
        public virtual void UnSelectOthers(VisualItem item)
        {
            var others = new List<VisualItem>(SelectItems);
            foreach (VisualItem visualItem in others)
            {
                if (visualItem != item)
                {
                    SetSelector(visualItem, false, true);
                }
            }
        }

        /// <summary>
        /// Clears the flags on the items before emptying the collection. Setting SelectItem to null
        /// fires the change hook.
        /// </summary>
        public virtual void ClearAllSelectors()
        {
            if (SelectItems.Count <= 0)
                return;

            foreach (VisualItem selector in SelectItems)
            {
                selector.IsSelected = false;
            }
            SelectItems.Clear();
            SelectItem = null;
            FirstSelectedItem = null;
        }

        /// <summary>
        /// The new item goes before the first item that starts at or after its end, or at the end
        /// of the list. Positions are 1-based, so each item at index i from that point becomes i+2.
        /// For example, with items at positions 1, 2 and 3 and an insert index of 1, they become 1,
        /// 3 and 4, and the new item becomes 2.
        /// </summary>
        public virtual void AddItem(VisualItem newItem)
        {
            if (newItem == null)
                return;

            int insertpos = 0;
            if (Items.Count() > 0)
            {
                var tempItem = Items.FirstOrDefault(item => item.StartTime >= newItem.EndTime);
                if (tempItem != null)
                    insertpos = Items.IndexOf(tempItem);
                else
                    insertpos = Items.Count();
            }

            int i = 0;
            foreach (VisualItem item in Items)
            {
                if (i >= insertpos)
                    item.Position = i + 2;

                ++i;
            }
            Items.Insert(insertpos, newItem);
            newItem.Position = insertpos + 1;

            BeforeItemAdded(newItem);

            playbackController.AddEffectItem(newItem);
            newItem.IsDeleted = false;

            // An item that arrives already selected replaces the whole timeline's selection, not
            // just this track's.
            if (newItem.IsSelected)
            {
                timelineViewModel.ClearAllSelectors();
                SetSelector(newItem, true, false);
            }

            UpdateItemCount();
            AfterItemAdded(newItem);
        }

        /// <summary>
        /// deleteItem must be in Items, otherwise RemoveAt(-1) throws. With isUpdate set, items
        /// after it move one Position down, and the selection is dropped if it was current.
        /// </summary>
        public virtual void DeleteItem(VisualItem deleteItem, bool isUpdate = true)
        {
            if (deleteItem == null)
                return;

            int index = Items.IndexOf(deleteItem);
            if (isUpdate)
            {
                int i = 0;
                foreach (VisualItem item in Items)
                {
                    if (i > index)
                        --item.Position;
                    i++;
                }

                if (deleteItem == SelectItem)
                {
                    SelectItems.Clear();
                    SelectItem = null;
                }
            }

            Items.RemoveAt(index);
            deleteItem.IsDeleted = true;
            playbackController.DeleteEffectItem(deleteItem);
            UpdateItemCount();
            // Playback is told to refresh the current time after removal, and then the subclass
            // hook runs last.
            timelineViewModel.UpdateCurrentTime();
            ItemDeleted(deleteItem);
        }

        public virtual void SplitItem(long cutTime)
        {
        }

        /// <summary>
        /// These overloads wrap single items or properties into lists, so the controller always
        /// receives the list form.
        /// </summary>
        public void UpdateEffect(VisualItem visualItem, EffectProperty property)
        {
            playbackController.UpdateEffect(new List<VisualItem> { visualItem }, new List<EffectProperty> { property });
        }

        public void UpdateEffect(List<VisualItem> visualItems, List<EffectProperty> properties)
        {
            playbackController.UpdateEffect(visualItems, properties);
        }

        public void UpdateEffect(List<VisualItem> visualItems, EffectProperty property)
        {
            playbackController.UpdateEffect(visualItems, new List<EffectProperty> { property });
        }

        public virtual void SetDragItems()
        {
        }

        public void ClearDragItems()
        {
            DragItems.Clear();
        }
        #endregion

        #region Notify Event
        public virtual void ItemDeleted(VisualItem visualItem) { }
        public virtual void BeforeItemAdded(VisualItem visualItem) { }
        public virtual void AfterItemAdded(VisualItem visualItem) { }
        #endregion

        #region Drag Item / Update Position
        /// <summary>
        /// Moves the item to the index its 1-based Position names, and only if that index is inside
        /// 1..Count. For example, an item at index 0 with Position 3 in a 3-item list is moved to
        /// index 2.
        /// </summary>
        public void UpdatePosition(VisualItem visualItem)
        {
            int oldPosition = Items.IndexOf(visualItem);
            if (oldPosition >= 0 && visualItem.Position - 1 != oldPosition && (visualItem.Position > 0 && visualItem.Position <= Items.Count))
            {
                Items.Remove(visualItem);
                Items.Insert((int)visualItem.Position - 1, visualItem);
            }
        }
        #endregion

        #region Add Stack
        /// <summary>
        /// The parameter must be a boxed long, since unboxing any other type throws. Items are
        /// assumed to be ordered by start. The loop keeps the last item that starts at or before
        /// startFrame. Adding is refused if startFrame falls inside that item or is at or past the
        /// timeline end. For example, with an item covering frames 10 to 40, frame 25 is refused
        /// and frame 40 is allowed.
        /// </summary>
        public bool CanAddNewItem(object parameter)
        {
            if (parameter == null)
            {
                return false;
            }

            long startFrame = (long)parameter;

            VisualItem result = null;
            bool findNextItem = false;
            foreach (VisualItem item in Items)
            {
                if (item.StartTimeFrame > startFrame)
                {
                    findNextItem = true;
                }
                else
                {
                    result = item;
                }

                if (findNextItem)
                {
                    break;
                }
            }

            if (result != null && startFrame < result.EndTimeFrame)
            {
                return false;
            }

            if (startFrame >= RefTime.DurationToFrameCount(TimelineViewModel.Duration, TimelineViewModel.FrameRate))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Negative frames are clamped to 0. The length is NewItemDuration, cut down to fit before
        /// the next item's start or before the playback duration. For example, starting at frame 50
        /// between items that start at frames 10 and 100 gives index 1, so the gap reaches item 1's
        /// start.
        /// </summary>
        public virtual VisualItem AddNewItem(object parameter)
        {
            long startFrame = (long)parameter;
            if (startFrame < 0)
                startFrame = 0;
            long startTime = RefTime.FrameCountToDuration(startFrame, TimelineViewModel.FrameRate);

            long endFrame = RefTime.DurationToFrameCount(TimelineViewModel.Duration, TimelineViewModel.FrameRate);
            // An empty track skips the timeline-end check and always creates the item at Position
            // 1.
            if (Items.IsNullOrEmpty())
            {
                long preTime = playbackController.Duration.Ticks - startTime;
                long newItemTime = RefTime.FrameCountToDuration(NewItemDuration, timelineViewModel.FrameRate);
                if (preTime < newItemTime)
                {
                    newItemTime = preTime;
                }

                VisualItem addItem = CreateItem(this, 1, startTime, startTime + newItemTime);
                return addItem;
            }

            if (startFrame >= 0 && startFrame < endFrame)
            {
                int index = 0;
                int i = 0;
                bool findNewIndex = false;
                // The first item that starts after startFrame is the insert index. It and every
                // item after it move one Position up before the new item is created.
                foreach (VisualItem item in Items)
                {
                    if (!findNewIndex && item.StartTimeFrame > startFrame)
                    {
                        index = i;
                        findNewIndex = true;
                    }

                    if (findNewIndex && i >= index)
                    {
                        ++item.Position;
                    }
                    i++;
                }

                if (!findNewIndex)
                {
                    index = Items.Count();
                }

                long preNewTime = 0;
                if (index == 0)
                {
                    preNewTime = Items.ElementAt(0).StartTime - startTime;
                }
                else if (index == Items.Count())
                {
                    preNewTime = playbackController.Duration.Ticks - startTime;
                }
                else
                {
                    preNewTime = Items.ElementAt(index).StartTime - startTime;
                }

                long newItemTime = RefTime.FrameCountToDuration(NewItemDuration, timelineViewModel.FrameRate);
                if (preNewTime < newItemTime)
                {
                    newItemTime = preNewTime;
                }

                VisualItem addItem = CreateItem(this, index + 1, startTime, startTime + newItemTime);
                return addItem;
            }

            return null;
        }

        /// <summary>
        /// The base track creates nothing, so AddNewItem and the add command do nothing unless a
        /// subclass overrides this.
        /// </summary>
        public virtual VisualItem CreateItem(Track track, long position, long startTime, long endTime)
        {
            return null;
        }

        /// <summary>
        /// Each read returns a new command instance whose callbacks are bound to this track.
        /// </summary>
        public virtual ICommand AddItemCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (parameter) => { return CanAddNewItem(parameter); },

                    ExecuteCallback = (parameter) =>
                    {
                        VisualItem addItem = AddNewItem(parameter);
                        if (addItem != null)
                        {
                            timelineViewModel.ClearAllSelectors();
                            SetSelector(addItem);
                            // The playhead goes one tick past the new item's start, which puts it
                            // inside the item and not on its start boundary.
                            playbackController.Position = new TimeSpan(addItem.StartTime + 1);
                        }
                    }
                };
            }
        }
        #endregion

        #region Undo/Redo
        public virtual void Undo() { }
        public virtual void Redo() { }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies nothing before invoking, so it raises the event directly on the current handler
        /// list when one is attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
