using System;
using System.Windows.Input;
using Ellemex.Library;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// An edit that a viewer applies at once to the picture it shows (rotate, flip...): the edit goes into the
    /// viewer's edit history, which writes it to the picture's file.
    /// </summary>
    class ImmediateOperationCommand : ICommand
    {
        public ImmediateOperationCommand(ImageEditViewModelBase owner, ImageEditOperation operation)
        {
            if (owner == null)
            {
                throw new ArgumentNullException(nameof(owner));
            }

            if (operation == null)
            {
                throw new ArgumentNullException(nameof(operation));
            }

            Owner = owner;
            Operation = operation;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        protected ImageEditViewModelBase Owner { get; private set; }

        protected ImageEditOperation Operation { get; private set; }

        /// <summary>
        /// A picture is shown, no part of it is being selected, and its file is there.
        /// </summary>
        public virtual bool CanExecute(object parameter)
        {
            var item = Owner.SelectedItem;
            return item != null && item.Uri != null && !Owner.IsClipSelectionActive && Owner.EditHistory != null;
        }

        public virtual void Execute(object parameter)
        {
            var history = Owner.EditHistory;
            if (history == null)
            {
                return;
            }

            history.Add(Operation);
            history.Apply();
            Owner.OnPictureEdited();
        }
    }
}
