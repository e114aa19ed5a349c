/*
 * Wraps a delegate as an undo unit whose Undo and Redo both run that same delegate. There are two
 * forms: one takes no argument, and one passes a single stored argument. The static AddAction
 * helpers record such a unit into the target's current undo command. They do so only while the
 * target's history has a started command that is not itself replaying an undo or redo, so actions
 * re-run during replay are not recorded again.
 */
using System;

namespace SelleVan.Utilities.UndoRedo
{
    // 行为类型的Undo,Undo和Redo时都执行所配置的同一个Action
    public class ActionUndoUnit : IUndoUnit
    {
        /// <summary>
        /// Null is accepted here; Undo and Redo then do nothing.
        /// </summary>
        private System.Action _action;

        public ActionUndoUnit(System.Action action)
        {
            _action = action;
        }

        /// <summary>
        /// Throws on a null target. Returns without recording when there is no history or no open
        /// command, so a call outside a Start/Commit pair has no effect.
        /// </summary>
        public static void AddAction(IUndoableObject target, System.Action action)
        {
            if (target == null)
            {
                throw new System.ArgumentNullException("target");
            }

            if (target.UndoHistory == null || !target.UndoHistory.IsStarted)
            {
                return;
            }

            if (!target.UndoHistory.CurrentCommand.IsInUndoRedo)
            {
                target.UndoHistory.CurrentCommand.Add(new ActionUndoUnit(action));
            }
        }

        public void Undo()
        {
            if (_action != null)
            {
                _action.Invoke();
            }
        }

        public void Redo()
        {
            if (_action != null)
            {
                _action.Invoke();
            }
        }
    }

    public class ActionUndoUnit<T> : IUndoUnit
    {
        private System.Action<T> _action;
        /// <summary>
        /// Captured at construction and passed unchanged to every invocation of the delegate.
        /// </summary>
        private T _obj;

        public ActionUndoUnit(System.Action<T> action, T obj)
        {
            _action = action;
            _obj = obj;
        }

        public static void AddAction(IUndoableObject target, System.Action<T> action, T obj)
        {
            if (target == null)
            {
                throw new System.ArgumentNullException("target");
            }

            if (target.UndoHistory == null || !target.UndoHistory.IsStarted)
            {
                return;
            }

            if (!target.UndoHistory.CurrentCommand.IsInUndoRedo)
            {
                target.UndoHistory.CurrentCommand.Add(new ActionUndoUnit<T>(action, obj));
            }
        }

        public void Undo()
        {
            if (_action != null)
            {
                _action.Invoke(_obj);
            }
        }

        public void Redo()
        {
            if (_action != null)
            {
                _action.Invoke(_obj);
            }
        }
    }
}
