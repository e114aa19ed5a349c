/*
 * Records one property change as a target, a property name and the values before and after, and
 * plays them back by reflection. SetProperty adds a unit to the target's current command only
 * while the target's history is started and nothing is replaying. Merge lets a command fold a
 * later change of the same property into an earlier unit.
 */
using System.Reflection;

namespace SelleVan.Utilities.UndoRedo
{
    /// <summary>
    /// Records one property change of an object: undo sets the old value back through the
    /// property, redo the new one.
    /// </summary>
    public class ObjectUndoUnit : IUndoUnit
    {
        private readonly object _target;
        private readonly string _propertyName;
        private readonly object _oldValue;
        /// <summary>
        /// Not readonly, because Merge replaces it with a later unit's new value.
        /// </summary>
        private object _newValue;

        public ObjectUndoUnit(object target, string propertyName, object oldValue, object newValue)
        {
            _target = target;
            _propertyName = propertyName;
            _oldValue = oldValue;
            _newValue = newValue;
        }

        /// <summary>
        /// Adds the change to the target's open command, unless nothing is recording or the
        /// command is replaying.
        /// </summary>
        public static void SetProperty(IUndoableObject target, string propertyName, object oldValue, object newValue)
        {
            if (target == null)
            {
                throw new System.ArgumentNullException("target");
            }
            if (target.UndoHistory == null || !target.UndoHistory.IsStarted)
            {
                return;
            }
            if (!target.UndoHistory.CurrentCommand.IsInUndoRedo && !target.UndoHistory.IsInUndoRedo)
            {
                target.UndoHistory.CurrentCommand.Add(new ObjectUndoUnit(target, propertyName, oldValue, newValue));
            }
        }

        /// <summary>
        /// Succeeds only for the same object instance and the exact property name. The unit then
        /// keeps its own old value and takes the later new value. For changes from 1 to 2 and then
        /// from 2 to 3, Undo restores 1 and Redo sets 3.
        /// </summary>
        internal bool Merge(ObjectUndoUnit later)
        {
            if (!ReferenceEquals(_target, later._target) || _propertyName != later._propertyName)
            {
                return false;
            }
            _newValue = later._newValue;
            return true;
        }

        public void Undo()
        {
            Set(_oldValue);
        }

        public void Redo()
        {
            Set(_newValue);
        }

        private void Set(object value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // Searches from the runtime type up through its base types, one declared level at a
            // time. It uses the first property of that name that has any setter, public or not; a
            // getter-only property at one level lets the search go on to the base type.
            for (System.Type type = _target.GetType(); type != null; type = type.BaseType)
            {
                PropertyInfo property = type.GetProperty(_propertyName, flags | BindingFlags.DeclaredOnly);
                if (property != null && property.GetSetMethod(true) != null)
                {
                    property.SetValue(_target, value, null);
                    return;
                }
            }
            // Reached only when no type in the chain declares a settable property of that name.
            throw new System.MissingMemberException(_target.GetType().FullName, _propertyName);
        }
    }
}
