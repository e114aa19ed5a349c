/*
 * Holds attached effects in an observable list whose single adds and removals are recorded for
 * undo through ListUndoUnit. AddEffect and RemoveEffect change the list and record the index
 * involved. The explicit IUndoableList Insert and RemoveAt apply an index-based change without
 * recording anything. Clear, the moves, the replaces and the multi-item operations throw
 * NotSupportedException, and the undo history is held only weakly.
 */
using System.Collections.ObjectModel;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.Editing
{
    public class AttachedEffectList : IUndoableList<EffectItem>, IUndoableObject
    {
        ObservableCollection<EffectItem> _attachedEffects;

        public AttachedEffectList()
        {

        }
        /// <summary>
        /// Created lazily on the first read, so callers never see null.
        /// </summary>
        public ObservableCollection<EffectItem> AttachedEffects
        {
            get
            {
                if (_attachedEffects == null)
                {
                    _attachedEffects = new ObservableCollection<EffectItem>();
                }
                return _attachedEffects;
            }
        }

        public void AddEffect(EffectItem effectItem)
        {
            int index = AttachedEffects.Count;
            AttachedEffects.Insert(index, effectItem);
            ListUndoUnit<EffectItem>.ListInsert(this, effectItem, index);
        }

        /// <summary>
        /// The index is read before removing, since it cannot be read afterwards. For an effect not
        /// in the list, index is -1, Remove changes nothing, and ListRemoveAt still receives -1.
        /// </summary>
        public void RemoveEffect(EffectItem effectItem)
        {
            int index = AttachedEffects.IndexOf(effectItem);
            AttachedEffects.Remove(effectItem);
            ListUndoUnit<EffectItem>.ListRemoveAt(this, effectItem, index);
        }

        #region IUndoableList<EffectItem> Members

        void IUndoableList<EffectItem>.Clear()
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Puts the effect back at exactly the given index and records no undo unit, unlike
        /// AddEffect.
        /// </summary>
        void IUndoableList<EffectItem>.Insert(int index, EffectItem item)
        {
            AttachedEffects.Insert(index, item);
        }

        void IUndoableList<EffectItem>.Insert(System.Collections.Generic.IList<int> indexes, System.Collections.Generic.IList<EffectItem> items)
        {
            throw new System.NotSupportedException();
        }

        void IUndoableList<EffectItem>.Move(int newIndex, int oldIndex)
        {
            throw new System.NotSupportedException();
        }

        void IUndoableList<EffectItem>.Move(System.Collections.Generic.IList<int> newIndexes, System.Collections.Generic.IList<int> oldIndexes)
        {
            throw new System.NotSupportedException();
        }

        void IUndoableList<EffectItem>.RemoveAt(int index)
        {
            AttachedEffects.RemoveAt(index);
        }

        void IUndoableList<EffectItem>.RemoveAt(System.Collections.Generic.IList<int> indexes)
        {
            throw new System.NotSupportedException();
        }

        void IUndoableList<EffectItem>.Replace(int index, EffectItem item)
        {
            throw new System.NotSupportedException();
        }

        void IUndoableList<EffectItem>.Replace(int startIndex, System.Collections.Generic.IList<EffectItem> items)
        {
            throw new System.NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Weak, so this list does not keep the history alive; the getter returns null when none
        /// was set or once it is collected.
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
