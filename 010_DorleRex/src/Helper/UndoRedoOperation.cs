/*
 * Undo and redo entries for the edit history, each exposing an UndoCommand and a RedoCommand built
 * on GenericCommand. The base type forwards to an IUndoRedo, UndoRedoOperation replays a list of
 * VisualItem changes, and TrackUndoRedoOperation forwards to a single Track. Each property read
 * builds a new command whose CanExecute always returns true, so callers just execute what they
 * get.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DorleRex.Timeline.ViewModels;

namespace DorleRex.Helper
{
    public class PropertyUndoRedoOperation
    {
        /// <summary>
        /// The parameterless constructor leaves this null, and the base commands call it when
        /// executed. Derived types override both commands and do not read it.
        /// </summary>
        public IUndoRedo UndoRedo { get; set; }

        public PropertyUndoRedoOperation()
        {

        }

        public PropertyUndoRedoOperation(IUndoRedo undoRedo)
        {
            this.UndoRedo = undoRedo;
        }

        public virtual ICommand UndoCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a =>
                    {
                        return true;
                    },
                    ExecuteCallback = a =>
                    {
                        this.UndoRedo.Undo();
                    }
                };
            }
        }

        public virtual ICommand RedoCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a =>
                    {
                        return true;
                    },
                    ExecuteCallback = a =>
                    {
                        this.UndoRedo.Redo();
                    }
                };
            }
        }
    }

    public class UndoRedoOperation : PropertyUndoRedoOperation
    {
        /// <summary>
        /// Holds the items in the order their changes were made. The list is exposed live through
        /// Items, so items added after construction also take part in undo and redo.
        /// </summary>
        private List<VisualItem> items = new List<VisualItem>();

        public UndoRedoOperation()
        {
        }

        public UndoRedoOperation(VisualItem visualItem)
        {
            items.Add(visualItem);
        }

        public UndoRedoOperation(IList<VisualItem> visualItems)
        {
            items.AddRange(visualItems);
        }

        public List<VisualItem> Items
        {
            get { return items; }
        }

        public override ICommand UndoCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a =>
                    {
                        return true;
                    },
                    ExecuteCallback = a =>
                    {
                        // Items are undone from last to first, so later changes are reverted
                        // before the earlier ones they built on; e.g. items A, B, C undo as C, B,
                        // A.
                        for (int i = this.Items.Count() - 1; i >= 0; i--)
                        {
                            this.Items.ElementAt(i).Undo();
                        }
                    }
                };
            }
        }

        public override ICommand RedoCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a =>
                    {
                        return true;
                    },
                    ExecuteCallback = a =>
                    {
                        // Redo replays the items in their original order, the reverse of the walk
                        // in UndoCommand.
                        foreach (var item in this.Items)
                        {
                            item.Redo();
                        }
                    }
                };
            }
        }
    }

    public class TrackUndoRedoOperation : PropertyUndoRedoOperation
    {
        public TrackUndoRedoOperation(Track track)
        {
            this.Track = track;
        }

        /// <summary>
        /// Both commands call straight into this Track, and since it is settable, the target can be
        /// changed after construction.
        /// </summary>
        public Track Track { get; set; }

        public override ICommand UndoCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a =>
                    {
                        return true;
                    },
                    ExecuteCallback = a =>
                    {
                        this.Track.Undo();
                    }
                };
            }
        }

        public override ICommand RedoCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a =>
                    {
                        return true;
                    },
                    ExecuteCallback = a =>
                    {
                        this.Track.Redo();
                    }
                };
            }
        }
    }
}
