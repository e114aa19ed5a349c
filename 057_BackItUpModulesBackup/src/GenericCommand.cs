using System;
using System.Windows.Input;

namespace BackItUp.Modules.Backup
{
    /// <summary>
    /// A command that runs the callbacks it is given; it may run while CanExecuteCallback says so
    /// (always, where none is given).
    /// </summary>
    public class GenericCommand : ICommand
    {
        public Func<object, bool> CanExecuteCallback { get; set; }

        public Action<object> ExecuteCallback { get; set; }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return CanExecuteCallback == null || CanExecuteCallback(parameter);
        }

        public void Execute(object parameter)
        {
            if (ExecuteCallback != null)
                ExecuteCallback(parameter);
        }
    }
}
