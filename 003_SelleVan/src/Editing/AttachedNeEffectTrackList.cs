/*
 * Keeps the effect tracks attached to an item in a plain List, so unlike the observable lists it
 * raises no change events. Add and Remove change the list and record the step with ListUndoUnit.
 * The explicit IUndoableList Insert and RemoveAt apply an index-based change without recording it.
 * Every other IUndoableList operation throws NotSupportedException, and the undo history is
 * reachable only while its weak reference is alive.
 */
using System.Collections.Generic;
using SelleVan.Utilities.UndoRedo;
using NEEPro;

namespace SelleVan.Editing
{
    public class AttachedNeEffectTrackList : IUndoableList<NEEPro.ITimelineEffectTrack>, IUndoableObject
    {
        IList<ITimelineEffectTrack> _attachedNeEffectTracks;

        /// <summary>
        /// Built on the first read, so callers always get a list.
        /// </summary>
        public IList<ITimelineEffectTrack> AttachedNeEffectTracks
        {
            get
            {
                if (_attachedNeEffectTracks == null)
                {
                    _attachedNeEffectTracks = new List<ITimelineEffectTrack>();
                }
                return _attachedNeEffectTracks;
            }
        }

        public void Add(ITimelineEffectTrack neEffectTrack)
        {
            int index = AttachedNeEffectTracks.Count;
            AttachedNeEffectTracks.Insert(index, neEffectTrack);
            ListUndoUnit<ITimelineEffectTrack>.ListInsert(this, neEffectTrack, index);
        }

        /// <summary>
        /// The index is taken before removal. For a track not in the list it is -1, Remove changes
        /// nothing, and the undo unit is still recorded with -1.
        /// </summary>
        public void Remove(ITimelineEffectTrack neEffectTrack)
        {
            int index = AttachedNeEffectTracks.IndexOf(neEffectTrack);
            AttachedNeEffectTracks.Remove(neEffectTrack);
            ListUndoUnit<ITimelineEffectTrack>.ListRemoveAt(this, neEffectTrack, index);
        }

        #region IUndoableList<ITimelineEffectTrack> Members

        void IUndoableList<ITimelineEffectTrack>.Clear()
        {
            throw new System.NotSupportedException();
        }

        void IUndoableList<ITimelineEffectTrack>.Insert(int index, ITimelineEffectTrack item)
        {
            // Restores a track at a given index and records nothing, unlike Add, which appends and
            // records.
            AttachedNeEffectTracks.Insert(index, item);
        }

        void IUndoableList<ITimelineEffectTrack>.Insert(System.Collections.Generic.IList<int> indexes, System.Collections.Generic.IList<ITimelineEffectTrack> items)
        {
            throw new System.NotSupportedException();
        }

        void IUndoableList<ITimelineEffectTrack>.Move(int newIndex, int oldIndex)
        {
            throw new System.NotSupportedException();
        }

        void IUndoableList<ITimelineEffectTrack>.Move(System.Collections.Generic.IList<int> newIndexes, System.Collections.Generic.IList<int> oldIndexes)
        {
            throw new System.NotSupportedException();
        }

        void IUndoableList<ITimelineEffectTrack>.RemoveAt(int index)
        {
            AttachedNeEffectTracks.RemoveAt(index);
        }

        void IUndoableList<ITimelineEffectTrack>.RemoveAt(System.Collections.Generic.IList<int> indexes)
        {
            throw new System.NotSupportedException();
        }

        void IUndoableList<ITimelineEffectTrack>.Replace(int index, ITimelineEffectTrack item)
        {
            throw new System.NotSupportedException();
        }

        void IUndoableList<ITimelineEffectTrack>.Replace(int startIndex, System.Collections.Generic.IList<ITimelineEffectTrack> items)
        {
            throw new System.NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Weak reference; the getter yields null when unset or collected.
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
