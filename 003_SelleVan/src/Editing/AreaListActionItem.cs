/*
 * Keeps an ordered, undoable list of area actions, each a point with a category on one frame, and
 * mirrors each frame's points into the tracker held by the item. AddArea and RemoveArea change the
 * collection and record a ListUndoUnit. The explicit IUndoableList Insert and RemoveAt also move
 * points in and out of the item's VOSTracker. Tracker positions count only the actions on the same
 * frame, and FindIndexByFrameIndex supplies them. Only single-item Insert and RemoveAt are
 * supported; each other list operation throws NotSupportedException.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using NEEPro;
using SelleVan.Movie.Interface;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.Editing
{
    /// <summary>
    /// One point at (X, Y) on frame FrameIndex, plus the tracker it is mirrored into. The list maps
    /// a Category of exactly "Add" to tracker value 1 and any other category to 0.
    /// </summary>
    public class AreaActionItem
    {
        /// <summary>
        /// Assigned once per instance when it is constructed; ItemID has no setter, so it never
        /// changes afterwards.
        /// </summary>
        ItemId _itemID = ItemId.NewID();
        public AreaActionItem(string category, double x, double y, long frameIndex, IVOSTracker vosTracker)
        {
            this.Category = category;
            this.FrameIndex = frameIndex;
            this.X = x;
            this.Y = y;
            this.VOSTracker = vosTracker;
        }
        public string Category { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public long FrameIndex { get; set; }

        public IVOSTracker VOSTracker { get; set; }

        public ItemId ItemID
        {
            get { return _itemID; }
        }
    }

    public class AreaActionList : IUndoableList<AreaActionItem>, IUndoableObject
    {
        /// <summary>
        /// Created on the first read of AreaActions. FindIndexByFrameIndex tests this field
        /// directly, so it never creates the collection.
        /// </summary>
        ObservableCollection<AreaActionItem> _areaActions;

        public AreaActionList()
        {

        }
        /// <summary>
        /// Returns target's position among the actions that share its FrameIndex, not its index in
        /// the whole list. It returns -1 for a null target, an empty list or no match. A reference
        /// match comes first, then an equal ItemID. Example: frames [5, 7, 5, 5] with the item at
        /// index 2 as target gives 1.
        /// </summary>
        public int FindIndexByFrameIndex(AreaActionItem target)
        {
            if (target == null || _areaActions == null || _areaActions.Count == 0)
            {
                return -1;
            }
            var list = _areaActions.Select((item, index) => new { item, index }).Where(x => x.item.FrameIndex == target.FrameIndex).ToList();

            if (list.Count == 0)
            {
                return -1;
            }

            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].item == target)
                {
                    return i;
                }
            }

            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].item.ItemID == target.ItemID && list[i].item.FrameIndex == target.FrameIndex)
                {
                    return i;
                }
            }

            return -1;
        }
        public ObservableCollection<AreaActionItem> AreaActions
        {
            get
            {
                if (_areaActions == null)
                {
                    _areaActions = new ObservableCollection<AreaActionItem>();
                }
                return _areaActions;
            }
        }

        /// <summary>
        /// Appends and records the insertion for undo. The tracker is left alone here; only the
        /// explicit Insert updates it.
        /// </summary>
        public void AddArea(AreaActionItem item)
        {
            int index = AreaActions.Count;
            AreaActions.Insert(index, item);
            ListUndoUnit<AreaActionItem>.ListInsert(this, item, index);
        }

        public int GetIndex(AreaActionItem item)
        {
            return FindIndexByFrameIndex(item);
        }
        public bool HasAction(long frameIndex)
        {
            if (AreaActions.Count == 0)
            {
                return false;
            }
            foreach (AreaActionItem item in AreaActions)
            {
                if (item.FrameIndex == frameIndex)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// String == is ordinal, so "add" or "ADD" do not count.
        /// </summary>
        public bool HasAddAction(long frameIndex)
        {
            if (AreaActions.Count == 0)
            {
                return false;
            }
            foreach (AreaActionItem item in AreaActions)
            {
                if (item.FrameIndex == frameIndex && item.Category == "Add")
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasAddAction()
        {
            if (AreaActions.Count == 0)
            {
                return false;
            }
            foreach (AreaActionItem item in AreaActions)
            {
                if (item.Category == "Add")
                {
                    return true;
                }
            }

            return false;
        }


        public System.Collections.Generic.IList<AreaActionItem> GetActions(long framePos)
        {
            return AreaActions.Where(a => a.FrameIndex == framePos).ToList();
        }

        /// <summary>
        /// An absent item changes nothing and records no undo unit.
        /// </summary>
        public void RemoveArea(AreaActionItem item)
        {
            int index = AreaActions.IndexOf(item);
            if (index >= 0)
            {
                AreaActions.Remove(item);
                ListUndoUnit<AreaActionItem>.ListRemoveAt(this, item, index);
            }
        }

        public void RemoveByFrameIndex(long frameIndex)
        {
            // The matches are copied with ToList first, because RemoveArea changes AreaActions
            // while it is being walked; removal then runs from last to first.
            var areas = AreaActions.Where(a => a.FrameIndex == frameIndex).ToList();
            for (int i = areas.Count - 1 ; i >= 0 ; i--)
            {
                RemoveArea(areas[i]);
            }
        }


        #region IUndoableList<AreaActionItem> Members

        void IUndoableList<AreaActionItem>.Clear()
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// The item goes into the collection first, so it is found by reference and position is at
        /// least 0. Example: the frame holds A and B, and the new item lands between them, so
        /// sameFrame is [A, new, B] and position is 1. RemovePoints(frame, 1) runs once, then
        /// points for new and B are added.
        /// </summary>
        void IUndoableList<AreaActionItem>.Insert(int index, AreaActionItem item)
        {
            AreaActions.Insert(index, item);
            if (item.VOSTracker != null)
            {
                var sameFrame = GetActions(item.FrameIndex);
                int position = FindIndexByFrameIndex(item);
                // Points after this one are taken out of the tracker and added again, so the tracker keeps list order.
                for (int i = position + 1; i < sameFrame.Count; i++)
                {
                    item.VOSTracker.RemovePoints((uint)item.FrameIndex, position);
                }
                for (int i = position; i < sameFrame.Count; i++)
                {
                    NEEPro.TLPoint2D pt;
                    pt.x = sameFrame[i].X;
                    pt.y = sameFrame[i].Y;
                    item.VOSTracker.AddPoints(pt, (sameFrame[i].Category == "Add" ? 1 : 0), (uint)item.FrameIndex);
                }
            }
        }

        void IUndoableList<AreaActionItem>.Insert(System.Collections.Generic.IList<int> indexes, System.Collections.Generic.IList<AreaActionItem> items)
        {
            throw new System.NotSupportedException();
        }

        void IUndoableList<AreaActionItem>.Move(int newIndex, int oldIndex)
        {
            throw new System.NotSupportedException();
        }

        void IUndoableList<AreaActionItem>.Move(System.Collections.Generic.IList<int> newIndexes, System.Collections.Generic.IList<int> oldIndexes)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Indexes at or past Count are ignored. The frame-local index is read before removal,
        /// because afterwards the item cannot be found. The tracker gets that index, while the
        /// collection gets the whole-list index.
        /// </summary>
        void IUndoableList<AreaActionItem>.RemoveAt(int index)
        {
            if (index >= AreaActions.Count)
            {
                return;
            }
            var item = AreaActions[index];
            var targetIndex = FindIndexByFrameIndex(item);
            if (item != null && item.VOSTracker != null)
            {
                item.VOSTracker.RemovePoints((uint)item.FrameIndex, targetIndex);
            }
            AreaActions.RemoveAt(index);
        }

        void IUndoableList<AreaActionItem>.RemoveAt(System.Collections.Generic.IList<int> indexes)
        {
            throw new System.NotSupportedException();
        }

        void IUndoableList<AreaActionItem>.Replace(int index, AreaActionItem item)
        {
            throw new System.NotSupportedException();
        }

        void IUndoableList<AreaActionItem>.Replace(int startIndex, System.Collections.Generic.IList<AreaActionItem> items)
        {
            throw new System.NotSupportedException();
        }

        #endregion


        /// <summary>
        /// Held weakly, so the list does not keep the history alive. The getter returns null if no
        /// history was set, if it was set to null, or once it has been collected.
        /// </summary>
        System.WeakReference _undoHistory;

        public SelleVan.Utilities.UndoRedo.History UndoHistory
        {
            get
            {
                if (_undoHistory == null || !_undoHistory.IsAlive)
                {
                    return null;
                }
                return _undoHistory.Target as SelleVan.Utilities.UndoRedo.History;
            }
            set
            {
                _undoHistory = new System.WeakReference(value);
            }
        }
    }
}
