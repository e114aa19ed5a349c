using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Ellemex.Library
{
    /// <summary>
    /// Moves the current item of a view to the next one, from the last back to the first (a
    /// button that cycles through choices such as repeat modes).
    /// </summary>
    public sealed class CycleSelectionCommand : ICommand
    {
        private readonly ICollectionView view;

        public CycleSelectionCommand(ICollectionView view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }
            this.view = view;
        }

        event EventHandler ICommand.CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return !view.IsEmpty;
        }

        public void Execute(object parameter)
        {
            if (!view.MoveCurrentToNext() || view.IsCurrentAfterLast)
            {
                view.MoveCurrentToFirst();
            }
        }
    }
}
