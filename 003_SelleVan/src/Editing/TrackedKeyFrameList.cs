/*
 * Adapts an engine keyframe list to the undo framework. TrackedKeyFrames is the managed list that
 * removals read items from, and NeKeyframeList is the engine list that the undo interface's
 * single-item Insert adds segments to. The undo history is held only weakly. Removals go through
 * ListUndoUnit, and the move and replace operations of the undo interface throw
 * NotSupportedException.
 */
namespace SelleVan.Editing
{
    using System.Collections.Generic;

	public class TrackedKeyFrameList : SelleVan.Utilities.UndoRedo.IUndoableList<NEEPro.IKeyframeList>, SelleVan.Utilities.UndoRedo.IUndoableObject
	{
		private IList<NEEPro.IKeyframeList> _krackedKeyFrames;
	    /// <summary>
	    /// Created empty on first access, so it is never null.
	    /// </summary>
	    public IList<NEEPro.IKeyframeList> TrackedKeyFrames
	    {
	        get
	        {
	            if (_krackedKeyFrames == null)
	            {
	                _krackedKeyFrames = new List<NEEPro.IKeyframeList>();
	            }
	            return _krackedKeyFrames;
	        }
	    }

        public void Add(NEEPro.IKeyframeList keyframe)
        {
        }

        public void Insert(IList<int> indexes, IList<NEEPro.IKeyframeList> items)
        {
        }

        public void Remove(NEEPro.IKeyframeList keyframe)
        {
            SelleVan.Utilities.UndoRedo.ListUndoUnit<NEEPro.IKeyframeList>.ListRemoveAt(this, keyframe, 0);
        }

        /// <summary>
        /// Looks up each item before handing off, so items and indexes stay paired in the same
        /// order; an index outside TrackedKeyFrames throws ArgumentOutOfRangeException.
        /// </summary>
        public void RemoveAt(IList<int> indexes)
        {
            List<NEEPro.IKeyframeList> items = new List<NEEPro.IKeyframeList>(indexes.Count);
            foreach (int index in indexes)
            {
                items.Add(this.TrackedKeyFrames[index]);
            }
            SelleVan.Utilities.UndoRedo.ListUndoUnit<NEEPro.IKeyframeList>.ListRemoveAt(this, items, indexes);
        }

        public void Clear()
        {
        }

		private NEEPro.IKeyframeList _neKeyframeList;
		public NEEPro.IKeyframeList NeKeyframeList
		{
			get { return _neKeyframeList; }
			set { _neKeyframeList = value;}

		}

	    private void SyncNeKeyframeList()
	    {
	    }

        System.WeakReference _undoHistory;
	    /// <summary>
	    /// Held through a WeakReference, so this list does not keep the history alive. The getter
	    /// returns null once the history has been collected, or if it was never set or was set to
	    /// null.
	    /// </summary>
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
                this._undoHistory = new System.WeakReference(value);
            }
        }

        void SelleVan.Utilities.UndoRedo.IUndoableList<NEEPro.IKeyframeList>.Clear()
        {
        }

        /// <summary>
        /// The index is not used, and NeKeyframeList must be set before this runs.
        /// </summary>
        void SelleVan.Utilities.UndoRedo.IUndoableList<NEEPro.IKeyframeList>.Insert(int index, NEEPro.IKeyframeList item)
        {
            NeKeyframeList.AddSegment(item);
        }

        void SelleVan.Utilities.UndoRedo.IUndoableList<NEEPro.IKeyframeList>.Insert(IList<int> indexes, IList<NEEPro.IKeyframeList> items)
        {
        }

        void SelleVan.Utilities.UndoRedo.IUndoableList<NEEPro.IKeyframeList>.Move(int newIndex, int oldIndex)
        {
            throw new System.NotSupportedException();
        }

        void SelleVan.Utilities.UndoRedo.IUndoableList<NEEPro.IKeyframeList>.Move(IList<int> newIndexes, IList<int> oldIndexes)
        {
            throw new System.NotSupportedException();
        }

        void SelleVan.Utilities.UndoRedo.IUndoableList<NEEPro.IKeyframeList>.RemoveAt(int index)
        {
        }

        void SelleVan.Utilities.UndoRedo.IUndoableList<NEEPro.IKeyframeList>.RemoveAt(IList<int> indexes)
        {
        }

        void SelleVan.Utilities.UndoRedo.IUndoableList<NEEPro.IKeyframeList>.Replace(int index, NEEPro.IKeyframeList item)
        {
            throw new System.NotSupportedException();
        }

        void SelleVan.Utilities.UndoRedo.IUndoableList<NEEPro.IKeyframeList>.Replace(int startIndex, IList<NEEPro.IKeyframeList> items)
        {
            throw new System.NotSupportedException();
        }
    }
}
