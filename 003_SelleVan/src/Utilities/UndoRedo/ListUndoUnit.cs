/*
 * Captures list edits as undo units and replays them on the list. The static factories copy the
 * given items and indexes into new lists and pass the unit to Add. Add attaches it to the list's
 * current command only while the history is started and neither the command nor the history is
 * replaying; otherwise the unit is dropped. Undo and Redo then apply the inverse edit or the same
 * edit through the IUndoableList members. A move keeps one index pair, and a reset keeps only the
 * items.
 */
using System.Collections.Generic;

namespace SelleVan.Utilities.UndoRedo
{
    /// <summary>
    /// Records one change of an undoable list. Undo and redo go through the list's own
    /// IUndoableList members, which change the list without recording again.
    /// </summary>
    public class ListUndoUnit<T> : IUndoUnit
    {
        private readonly IUndoableList<T> _list;
        private readonly UndoListChangeType _type;
        private readonly IList<T> _items;
        private readonly IList<int> _indexes;
        private readonly IList<int> _oldIndexes;

        /// <summary>
        /// Private, so units come only from the factories. The factories decide which lists stay
        /// null: items for Move, indexes for Reset, and oldIndexes for every type except Move.
        /// </summary>
        private ListUndoUnit(IUndoableList<T> list, UndoListChangeType type, IList<T> items, IList<int> indexes, IList<int> oldIndexes)
        {
            _list = list;
            _type = type;
            _items = items;
            _indexes = indexes;
            _oldIndexes = oldIndexes;
        }

        /// <summary>
        /// A null list throws. A missing or stopped history drops the unit silently, so edits made
        /// before recording starts cannot be undone.
        /// </summary>
        private static void Add(IUndoableList<T> list, ListUndoUnit<T> unit)
        {
            if (list == null)
            {
                throw new System.ArgumentNullException("list");
            }
            if (list.UndoHistory == null || !list.UndoHistory.IsStarted)
            {
                return;
            }
            // Skipping while either the command or the history is replaying keeps Undo and Redo
            // from being recorded as new edits.
            if (!list.UndoHistory.CurrentCommand.IsInUndoRedo && !list.UndoHistory.IsInUndoRedo)
            {
                list.UndoHistory.CurrentCommand.Add(unit);
            }
        }

        public static void ListInsert(IUndoableList<T> list, T item, int index)
        {
            Add(list, new ListUndoUnit<T>(list, UndoListChangeType.Insert, new List<T> { item }, new List<int> { index }, null));
        }

        public static void ListInsert(IUndoableList<T> list, IList<T> items, IList<int> indexes)
        {
            // Copies both lists so later changes to the caller's lists do not alter the record;
            // items[i] belongs at indexes[i].
            Add(list, new ListUndoUnit<T>(list, UndoListChangeType.Insert, new List<T>(items), new List<int>(indexes), null));
        }

        public static void ListRemoveAt(IUndoableList<T> list, T item, int index)
        {
            Add(list, new ListUndoUnit<T>(list, UndoListChangeType.Remove, new List<T> { item }, new List<int> { index }, null));
        }

        public static void ListRemoveAt(IUndoableList<T> list, IList<T> items, IList<int> indexes)
        {
            Add(list, new ListUndoUnit<T>(list, UndoListChangeType.Remove, new List<T>(items), new List<int>(indexes), null));
        }

        public static void ListMove(IUndoableList<T> list, int newIndex, int oldIndex)
        {
            // newIndex goes into the indexes list and oldIndex into oldIndexes; items stay null
            // because a move carries no item.
            Add(list, new ListUndoUnit<T>(list, UndoListChangeType.Move, null, new List<int> { newIndex }, new List<int> { oldIndex }));
        }

        /// <summary>
        /// Records a clear; the items are the list's content before it was cleared.
        /// </summary>
        public static void ListClear(IUndoableList<T> list, IList<T> oldItems)
        {
            // Copies oldItems. The positions are implied: on Undo, item i goes back at position i.
            Add(list, new ListUndoUnit<T>(list, UndoListChangeType.Reset, new List<T>(oldItems), null, null));
        }

        public void Undo()
        {
            switch (_type)
            {
                case UndoListChangeType.Insert:
                    // Walks the indexes backwards, undoing the inserts in reverse order of
                    // recording. For inserts at 2 and then 5, position 5 is removed first, so
                    // position 2 still holds its item when its turn comes.
                    for (int i = _indexes.Count - 1; i >= 0; i--)
                    {
                        _list.RemoveAt(_indexes[i]);
                    }
                    break;
                case UndoListChangeType.Remove:
                    // Puts each saved item back at its recorded index, walking the indexes from
                    // first to last.
                    for (int i = 0; i < _indexes.Count; i++)
                    {
                        _list.Insert(_indexes[i], _items[i]);
                    }
                    break;
                case UndoListChangeType.Move:
                    // Passes the two indexes in swapped order compared with Redo, which passes
                    // them in the order ListMove received them.
                    _list.Move(_oldIndexes[0], _indexes[0]);
                    break;
                case UndoListChangeType.Reset:
                    // Rebuilds the cleared list by inserting each saved item at its former
                    // position, from 0 up to Count - 1.
                    for (int i = 0; i < _items.Count; i++)
                    {
                        _list.Insert(i, _items[i]);
                    }
                    break;
            }
        }

        public void Redo()
        {
            switch (_type)
            {
                case UndoListChangeType.Insert:
                    // Re-applies the inserts in recorded order, so each index refers to the same
                    // list state it referred to when recorded.
                    for (int i = 0; i < _indexes.Count; i++)
                    {
                        _list.Insert(_indexes[i], _items[i]);
                    }
                    break;
                case UndoListChangeType.Remove:
                    // Removes from the last recorded index back to the first.
                    for (int i = _indexes.Count - 1; i >= 0; i--)
                    {
                        _list.RemoveAt(_indexes[i]);
                    }
                    break;
                case UndoListChangeType.Move:
                    _list.Move(_indexes[0], _oldIndexes[0]);
                    break;
                case UndoListChangeType.Reset:
                    // Redo of a reset only clears the list again; the saved items are used by Undo
                    // alone.
                    _list.Clear();
                    break;
            }
        }
    }
}
