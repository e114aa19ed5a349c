/*
 * Defines the undo model: units that can Undo and Redo, commands that group units, objects
 * exposing their History, and lists with single and batch Insert, RemoveAt, Replace and Move plus
 * Clear.
 */
using System.Collections.Generic;

namespace SelleVan.Utilities.UndoRedo
{
    public interface IUndoUnit
    {
        void Undo();
        void Redo();
    }

    public interface IUndoCommand : IUndoUnit
    {
        void Add(IUndoUnit undoUnit);
        bool IsInUndoRedo { get; }
        string Name { get; }
    }

    public interface IUndoableObject
    {
        History UndoHistory { get; }
    }

    public interface IUndoableList<T> : IUndoableObject
    {
        void Insert(int index, T item);
        void Insert(IList<int> indexes, IList<T> items);
        void RemoveAt(int index);
        void RemoveAt(IList<int> indexes);
        void Replace(int index, T item);
        void Replace(int startIndex, IList<T> items);
        /// <summary>
        /// Note the argument order: the new index comes first, then the old one.
        /// </summary>
        void Move(int newIndex, int oldIndex);
        void Move(IList<int> newIndexes, IList<int> oldIndexes);
        void Clear();
    }

    public enum UndoListChangeType
    {
        Insert = 0,
        Remove = 1,
        Replace = 2,
        Move = 3,
        Reset = 4,
    }

    /// <summary>
    /// Invalid is -1, so the zero default is NewTracking.
    /// </summary>
    public enum UndoTrackedDataChangeType
    {
        Invalid = -1,
        NewTracking = 0,
        Remove = 1,
        Add = 2,
        Move = 3,
        Modify = 4,
    }
}
