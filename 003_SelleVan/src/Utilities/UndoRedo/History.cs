/*
 * Keeps a linear list of committed undo commands, with a cursor on the last applied one, and
 * gathers units into an open command between Start and Commit. Start opens a new UndoCommand,
 * first committing a non-empty leftover one. Unit helpers add to the open command through
 * CurrentCommand, and Commit appends it to the list, dropping any redoable tail and any oldest
 * entries beyond MaxSize. Undo and Redo move the cursor and replay a command while _isInUndoRedo
 * is set and the editing manager is in its undo/redo status, restoring the earlier status
 * afterwards. Each list change publishes UndoRedoChangedEvent, and IsChanged compares the cursor's
 * command with a remembered marker.
 */
using System;
using System.Collections.Generic;
using SelleVan.Editing;


namespace SelleVan.Utilities.UndoRedo
{
    public class History
    {
        #region 事件和属性定义
        #region 事件
        #endregion
        #region 属性
        private string _name;
        /// <summary>
        /// Open command that units are added to; null when no Start is pending or after Commit or
        /// Flush.
        /// </summary>
        private UndoCommand _currentCommand = null;
        private List<IUndoCommand> _commands = new List<IUndoCommand>();
        /// <summary>
        /// Position of the last applied command, where -1 means nothing can be undone; entries
        /// after it form the redo tail.
        /// </summary>
        private int _index = -1;
        /// <summary>
        /// Zero or negative means unlimited, because Truncate only trims when this is positive.
        /// </summary>
        private int _maxSize = 0;
        /// <summary>
        /// Marker for the saved state: the command that was at the cursor when IsChanged last
        /// cleared.
        /// </summary>
        private UndoCommand _isChangedCommand = null;
        #endregion
        #endregion
        public History(string name)
        {
            // A null name throws ArgumentNullException and an empty one throws ArgumentException.
            if (name == null)
            {
                throw new System.ArgumentNullException("name");
            }

            if (name.Length == 0)
            {
                string mesg = "Name of history cannot be empty.";
                throw new System.ArgumentException(mesg, "name");
            }
            _name = name;
        }

        #region 公开方法

        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// 设置或获取Undo/Redo列表允许的最大项目数
        /// </summary>
        public int MaxSize
        {
            get
            {
                return _maxSize;
            }

            set
            {
                _maxSize = value;
            }
        }

        /// <summary>
        /// 判断Undo/Redo列表是否允许Undo
        /// </summary>
        /// <returns>
        /// true: Undo/Redo列表允许Undo
        /// false: Undo/Redo列表不允许Undo
        /// </returns>
        public bool CanUndo
        {
            get
            {
                // True while the cursor points at a command; for example, one committed command
                // gives _index 0.
                return _index >= 0;
            }
        }

        /// <summary>
        /// 判断Undo/Redo列表是否允许Redo
        /// </summary>
        /// <returns>
        /// true: Undo/Redo列表允许Redo
        /// false: Undo/Redo列表不允许Redo
        /// </returns>
        public bool CanRedo
        {
            get
            {
                // True when commands exist beyond the cursor, e.g. 3 commands with _index 1 after
                // one Undo.
                return _index < _commands.Count - 1; 
            }
        }

        /// <summary>
        /// try this property if any undo unit is in undo/redo, then will not add new undo unit to the command
        /// </summary>
        public bool IsInUndoRedo
        {
            get
            {
                return _isInUndoRedo;
            }
        }

        private bool _isInUndoRedo = false;
        /// <summary>
        /// While set, CurrentCommand reports null, so IsStarted is false and unit helpers stop
        /// recording. The open command itself is kept for Resume or Commit.
        /// </summary>
        private bool _bPaused = false;

        /// <summary>
        /// Try this property can determine whether is from undooperator invoked undoredo
        /// </summary>
        public bool IsFromUndoOperator
        {
            get
            {
                return this._isFromUndoOperator;
            }

            set
            {
                _isFromUndoOperator = value;
            }
        }

        private bool _isFromUndoOperator = false;

        internal UndoCommand CurrentCommand
        {
            get
            {
                if (_bPaused)
                {
                    return null;
                }
                return _currentCommand;
            }
        }

        public bool IsStarted
        {
            get
            {
                return CurrentCommand != null;
            }
        }

        public void Start(string name, bool isOptimaize)
        {
            // A leftover command holding units is committed rather than lost; an empty one is
            // simply replaced. Opening a new command also clears any pause.
            if (_currentCommand != null && _currentCommand.Count > 0)
            {                
                Common.NVTrace.ErrorOutput("There is command that not been commited: {0}", _currentCommand.ToString());
                this.Commit();
            }
            _currentCommand = new UndoCommand(name, isOptimaize);
            _bPaused = false;                    
        }

        public void Start(string name)
        {
            this.Start(name, false);
        }

        public void Start(string name, System.Action postAction)
        {
            this.Start(name, new ActionUndoUnit(postAction), null, false);
        }

        public void Start(string name, System.Action postAction, bool isOptimaize)
        {
            this.Start(name, new ActionUndoUnit(postAction), null, isOptimaize);
        }

        public void Start(string name, IUndoUnit postAction)
        {
            this.Start(name, postAction, null, false);
        }

        public void Start(string name, IUndoUnit postAction, bool isOptimaize)
        {
            this.Start(name, postAction, null, isOptimaize);
        }

        /// <summary>
        /// The post action is stored on the command and run by Commit. The pre action is stored and
        /// also run immediately through its Redo.
        /// </summary>
        public void Start(string name, IUndoUnit postAction, IUndoUnit preAction, bool isOptimaize)
        {
            this.Start(name, isOptimaize);
            if (postAction != null && _currentCommand != null)
            {
                _currentCommand.PostAction = postAction;
            }

            if (preAction != null && _currentCommand != null)
            {
                _currentCommand.PreAction = preAction;
                // Do the pre-action now.
                preAction.Redo();
            }
        }            
        
        /// <summary>
        /// Only hides the open command from CurrentCommand; Start, Commit and Flush all clear the
        /// pause again.
        /// </summary>
        public void Pause()
        {
            _bPaused = true;
        }

        public void Resume()
        {
            _bPaused = false;
        }

        /// <summary>
        /// An empty command is discarded without being added to the list, and its post action is
        /// not run.
        /// </summary>
        public void Commit()
        {
            if (_currentCommand == null)
            {
                return;
            }
            
            IUndoUnit postAction = null;
            if (_currentCommand.Count > 0)
            {
                Common.NVTrace.TraceOutput("Edting action: Index {0}, {1}", _index + 1, _currentCommand.ToString());
                this.AddCommand(_currentCommand);
                if (_currentCommand.PostAction != null)
                {
                    postAction = _currentCommand.PostAction;
                }
            }
            // The command is cleared before the post action runs, so units the post action tries
            // to record are not added to the committed command.
            _currentCommand = null;
            _bPaused = false;
            if (postAction != null)
            {
                postAction.Redo();
            }            
        }

        public void Undo()
        {
            // Raised on every call, even when nothing can be undone; Redo and UndoWithoutRedo
            // leave it unchanged.
            IsFromUndoOperator = true;
            if (_currentCommand != null)
            {
                Common.NVTrace.ErrorOutput("There is command that not been commited: {0}", _currentCommand.ToString());
                this.Commit();
            }
            if (this.CanUndo)
            {
                // The previous editing status is saved so it can be restored after replay. The
                // flag and status set around command.Undo let unit helpers skip recording during
                // replay.
                Editing.Interface.EditingStatus oldStatus = Editing.EditingSolution.Manager.EditingStatus;
                SelleVan.Editing.EditingSolution.Manager.SetEditingStatus(SelleVan.Editing.Interface.EditingStatus.IsInUndoRedo);
                _isInUndoRedo = true;

                // Post-decrement undoes the command at the cursor and then steps back; e.g. _index
                // 2 undoes command 2 and leaves _index at 1.
                IUndoCommand command = _commands[_index--];

                string commandName = command.Name;

                Common.NVTrace.TraceOutput("Edting action undo: {0}", commandName + command.ToString());
                command.Undo();

                _isInUndoRedo = false;
                SelleVan.Editing.EditingSolution.Manager.SetEditingStatus(oldStatus);

                this.NotifyCanUndoRedo();
            }
        }

        public void Redo()
        {
            if (_currentCommand != null)
            {
                Common.NVTrace.ErrorOutput("There is command that not been commited: {0}", _currentCommand.ToString());
                this.Commit();
            }
            if (this.CanRedo)
            {
                Editing.Interface.EditingStatus oldStatus = Editing.EditingSolution.Manager.EditingStatus;
                SelleVan.Editing.EditingSolution.Manager.SetEditingStatus(SelleVan.Editing.Interface.EditingStatus.IsInUndoRedo);
                _isInUndoRedo = true;

                // Pre-increment steps to the first redoable command and replays it; e.g. _index 1
                // replays command 2 and leaves _index at 2.
                IUndoCommand command = _commands[++_index];
                Common.NVTrace.TraceOutput("Edting action redo: {0}", command.ToString());

                string commandName = command.Name;

                command.Redo();

                _isInUndoRedo = false;
                SelleVan.Editing.EditingSolution.Manager.SetEditingStatus(oldStatus);

                this.NotifyCanUndoRedo();
            }
        }

        /// <summary>
        /// Undoes the latest applied command and removes it from the list, so it cannot be redone.
        /// </summary>
        public void UndoWithoutRedo()
        {
            if (_currentCommand != null)
            {
                Common.NVTrace.ErrorOutput("There is command that not been commited: {0}", _currentCommand.ToString());
                this.Commit();
            }
            if (this.CanUndo)
            {
                Editing.Interface.EditingStatus oldStatus = Editing.EditingSolution.Manager.EditingStatus;
                SelleVan.Editing.EditingSolution.Manager.SetEditingStatus(SelleVan.Editing.Interface.EditingStatus.IsInUndoRedo);
                _isInUndoRedo = true;

                IUndoUnit command = _commands[_index--];
                // The cursor was already decremented, so after removal the later commands shift
                // down and the redo tail still begins at _index + 1.
                _commands.Remove(command as IUndoCommand);
                Common.NVTrace.TraceOutput("Edting action undoWithoutRedo: {0}", command.ToString());
                command.Undo();

                _isInUndoRedo = false;
                SelleVan.Editing.EditingSolution.Manager.SetEditingStatus(oldStatus);

                this.NotifyCanUndoRedo();
            }
        }

        /// <summary>
        /// Drops the open command and the whole list without running any unit. The IsChanged marker
        /// is kept, so IsChanged reports a change afterwards if a marker was set.
        /// </summary>
        public void Flush()
        {
            _currentCommand = null;
            _bPaused = false;
            _index = -1;
            _commands.Clear();
            this.NotifyCanUndoRedo();
        }

        /// <summary>
        /// Reports whether the applied state differs from the marker; when clear is true, it also
        /// moves the marker to the current state. Example: with the marker at command 2, undoing to
        /// _index 1 returns true, and redoing back to 2 returns false. At _index -1, a non-null
        /// marker counts as a change, and clearing resets the marker to null.
        /// </summary>
        public bool IsChanged(bool clear)
        {
            if (_index < 0)
            {
                if (_isChangedCommand != null)
                {
                    if (clear)
                    {
                        this._isChangedCommand = null;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (_isChangedCommand != null && _isChangedCommand.Equals(_commands[_index]))
                {
                    return false;
                }
                else
                {
                    if (clear)
                    {
                        // Entries are only added by Commit, which passes an UndoCommand, so this
                        // cast matches what the list holds.
                        this._isChangedCommand = (UndoCommand)_commands[_index];
                    }
                    return true;
                }
            }
        }
        #endregion

        #region 内部使用的属性和方法
        /// <summary>
        /// Discards every command after the cursor before appending, so recording after an undo
        /// loses the redo tail. Example: with 5 commands and _index 2, count is 2, entries 3 and 4
        /// are removed, and the new command becomes index 3.
        /// </summary>
        private void AddCommand(IUndoCommand command)
        {
            if (command != null)
            {
                //回退过添加了新Command
                int count = _commands.Count - _index - 1;
                _commands.RemoveRange(_index + 1, count);
                _commands.Add(command);
                _index++;
                this.Truncate();
                this.NotifyCanUndoRedo();
            }
        }

        /// <summary>
        /// Drops the oldest entries and shifts the cursor by the same amount; e.g. MaxSize 3 with 5
        /// entries removes 2, and index 4 becomes 2.
        /// </summary>
        private void Truncate()
        {
            if (_maxSize > 0 && _commands.Count > _maxSize)
            {
                int count = _commands.Count - _maxSize;
                _commands.RemoveRange(0, count);
                _index -= count;
            }
        }

        /// <summary>
        /// Publishes with empty arguments, so subscribers read CanUndo and CanRedo themselves.
        /// </summary>
        private void NotifyCanUndoRedo()
        {   
            // Send events.
            Editing.EditingSolution.GetEvent<UndoRedoChangedEvent>().Publish(EventArgs.Empty);
        }

        /// <summary>
        /// Calls are removed from the build unless DEBUG is defined. It writes each non-null unit
        /// of the open command to debug trace.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void DebugOutputAction()
        {
            foreach (var unit in _currentCommand)
            {
                if (unit != null)
                {
                    Common.NVTrace.DebugOutput(unit.ToString());
                }
            }
        }
        #endregion
    }
}
