/*
 * Models the entries of an undo/redo history. UndoRedoOperation holds a step number and an action
 * name, formats zero-padded display labels, and exposes commands that queue ImageEditHelper.Undo
 * or Redo with that step count on the application dispatcher. EditOperation adds the data
 * describing an image edit. AttachmentOperation overrides both commands so they undo or redo each
 * of its attachment items in list order instead.
 */
using CalroRix;
using CalmeVan.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Input;

namespace CalmeVan
{
    public class UndoRedoOperation
	{
        public int Steps { get; set; }
        public string ActionName { get; set; }
        /// <summary>
        /// Single-digit steps get a leading zero so labels line up. For example, Steps 3 gives "03.
        /// " and Steps 12 gives "12. ", each followed by the localized undo text formatted with
        /// ActionName.
        /// </summary>
        public string UndoDisplayName
        {
            get
            {
                string stepStr = Steps.ToString();
                if (Steps < 10)
                    stepStr = "0" + stepStr;
                return stepStr + ". " + String.Format(CultureInfo.CurrentCulture, Resources.Strings.IDS_IMAGEEDIT_UNDO_STEP_X, ActionName);
            }
        }
        public string RedoDisplayName
        {
            get
            {
                string stepStr = Steps.ToString();
                if (Steps < 10)
                    stepStr = "0" + stepStr;
                return stepStr + ". " + String.Format(CultureInfo.CurrentCulture, Resources.Strings.IDS_IMAGEEDIT_REDO_STEP_X, ActionName);
            }
        }


        /// <summary>
        /// A new command is created on each get and can always execute. The work is queued with
        /// BeginInvoke, so it runs after the current dispatcher work instead of inside the caller.
        /// </summary>
        public virtual ICommand UndoCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (args) => true,
                    ExecuteCallback = (args) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            ImageEditHelper.Undo(Steps);
                        }));
                    }
                };
            }
        }

        public virtual ICommand RedoCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (args) => true,
                    ExecuteCallback = (args) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // This calls Redo with Steps for the redo command.
                            ImageEditHelper.Redo(Steps);
                        }));
                    }
                };
            }
        }
    }

    public class EditOperation : UndoRedoOperation
    {
        public ImageEditType editType { get; set; }
        public string filePath { get; set; }
        public string sourcePath { get; set; }
        public bool IsAdjustImage { get; set; }
        public AdjustImageOperation AdjustImageOperation { get; set; }
        public double CropLeft { get; set; }
        public double CropTop { get; set; }

    }

    public class AttachmentOperation : UndoRedoOperation
    {
        /// <summary>
        /// The list is created once, and Items always returns this same instance, so callers fill
        /// it in place.
        /// </summary>
        private List<AttachmentPreviewItem> items = new List<AttachmentPreviewItem>();
        public List<AttachmentPreviewItem> Items
        {
            get
            {
                return this.items;
            }
        }

        public override ICommand UndoCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (args) => true,
                    ExecuteCallback = (args) =>
                    {
                        // Items are undone in their list order.
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {                 
                            foreach (var item in this.Items)
                                item.Undo();
                        }));
                    }
                };
            }
        }

        public override ICommand RedoCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (args) => true,
                    ExecuteCallback = (args) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            foreach (var item in this.Items)
                                item.Redo();
                        }));
                    }
                };
            }
        }

        /// <summary>
        /// Unlike the commands, Reset runs at once on the calling thread, calling each item's Reset
        /// in list order.
        /// </summary>
        public void Reset()
        {
            foreach (var item in this.Items)
            {
                item.Reset();
            }
        }


    }
}
