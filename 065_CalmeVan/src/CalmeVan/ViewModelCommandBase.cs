using System;
using System.Windows.Input;

namespace CalmeVan
{
    /// <summary>
    /// A command that acts on the view model it was made for.
    /// </summary>
    public abstract class ViewModelCommandBase<T> : ICommand where T : class
    {
        protected T viewModel;

        public ViewModelCommandBase(T viewModel)
        {
            this.viewModel = viewModel;
        }

        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        protected void OnCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public abstract void Execute(object parameter);
    }
}
