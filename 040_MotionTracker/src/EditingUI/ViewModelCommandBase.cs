using System;
using System.Windows.Input;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// A command that a view model owns: Execute does the work on the view model; CanExecute asks
    /// CanExecuteExternal, except for the first query when the command was made enabled-on-bind.
    /// </summary>
    public abstract class ViewModelCommandBase<T> : ICommand where T : class
    {
        protected T viewModel;
        protected bool isBind2Enable;

        public ViewModelCommandBase(T viewModel)
        {
            this.viewModel = viewModel;
        }

        public ViewModelCommandBase(T viewModel, bool isBind2Enable)
        {
            this.viewModel = viewModel;
            this.isBind2Enable = isBind2Enable;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            if (isBind2Enable)
            {
                isBind2Enable = false;
                return true;
            }
            return CanExecuteExternal(parameter);
        }

        public virtual bool CanExecuteExternal(object parameter)
        {
            return true;
        }

        protected void OnCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public abstract void Execute(object parameter);
    }
}
