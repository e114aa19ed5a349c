/*
 * Groups the undo units of one edit under a name and replays them as a whole. Add collects units
 * unless a unit is null or the command is replaying. Undo walks the units from last to first and
 * Redo from first to last. The IsInUndoRedo flag stays raised for the whole replay, so changes
 * that units report back through ObjectUndoUnit or ListUndoUnit are not recorded a second time.
 */
using System.Collections.Generic;
using System.Text;

namespace SelleVan.Utilities.UndoRedo
{
    /// <summary>
    /// One recorded edit: the units added while the history was started, undone in reverse order
    /// and redone in order. The post-action runs after both; the pre-action runs before both.
    /// </summary>
    public class UndoCommand : IUndoCommand, IEnumerable<IUndoUnit>
    {
        private readonly string _name;
        /// <summary>
        /// When true, property changes with the same target and property name share one unit; every
        /// other kind of unit is added as it comes.
        /// </summary>
        private readonly bool _isOptimize;
        private readonly List<IUndoUnit> _units = new List<IUndoUnit>();
        /// <summary>
        /// True only while Undo or Redo runs; the unit factories read it through IsInUndoRedo.
        /// </summary>
        private bool _isInUndoRedo;

        public UndoCommand(string name, bool isOptimize)
        {
            _name = name;
            _isOptimize = isOptimize;
        }

        public string Name
        {
            get { return _name; }
        }

        public int Count
        {
            get { return _units.Count; }
        }

        public bool IsInUndoRedo
        {
            get { return _isInUndoRedo; }
        }

        public IUndoUnit PostAction { get; set; }

        public IUndoUnit PreAction { get; set; }

        public void Add(IUndoUnit undoUnit)
        {
            if (undoUnit == null || _isInUndoRedo)
            {
                return;
            }
            // An optimized command keeps one unit per property of an object: the first old value and the last new value.
            if (_isOptimize && undoUnit is ObjectUndoUnit)
            {
                ObjectUndoUnit unit = (ObjectUndoUnit)undoUnit;
                // Merges into the first earlier unit that matches, and the new unit is then
                // discarded. With optimization on, setting Width from 10 to 20 and then to 30
                // leaves one unit: undo gives 10 and redo gives 30.
                foreach (IUndoUnit u in _units)
                {
                    ObjectUndoUnit existing = u as ObjectUndoUnit;
                    if (existing != null && existing.Merge(unit))
                    {
                        return;
                    }
                }
            }
            _units.Add(undoUnit);
        }

        public void Undo()
        {
            // Set before any unit runs and cleared in finally, so a unit that throws does not
            // leave the command refusing every later Add.
            _isInUndoRedo = true;
            try
            {
                if (PreAction != null)
                {
                    PreAction.Undo();
                }
                // Undoes the last-added unit first, so later changes are undone before the changes
                // they built on.
                for (int i = _units.Count - 1; i >= 0; i--)
                {
                    _units[i].Undo();
                }
                if (PostAction != null)
                {
                    PostAction.Undo();
                }
            }
            finally
            {
                _isInUndoRedo = false;
            }
        }

        public void Redo()
        {
            _isInUndoRedo = true;
            try
            {
                if (PreAction != null)
                {
                    PreAction.Redo();
                }
                for (int i = 0; i < _units.Count; i++)
                {
                    _units[i].Redo();
                }
                if (PostAction != null)
                {
                    PostAction.Redo();
                }
            }
            finally
            {
                _isInUndoRedo = false;
            }
        }

        public override string ToString()
        {
            // A null name prints as empty text, giving for example "Trim (3 units)".
            StringBuilder sb = new StringBuilder(_name ?? string.Empty);
            sb.Append(" (").Append(_units.Count).Append(" units)");
            return sb.ToString();
        }

        /// <summary>
        /// Yields the units in the order they were added.
        /// </summary>
        public IEnumerator<IUndoUnit> GetEnumerator()
        {
            return _units.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
