using System;
using System.Windows.Input;

namespace DorleRex.Helper
{
    /// <summary>
    /// A command made of two callbacks. CanExecuteChanged goes through CommandManager.RequerySuggested,
    /// so WPF asks again on its own requery events.
    /// </summary>
    public class GenericCommand : ICommand
    {
        public GenericCommand(Action<object> action)
        {
            this.ExecuteCallback = action;
        }

        public GenericCommand()
        {
        }

        public Action<object> ExecuteCallback { get; set; }

        public Func<object, bool> CanExecuteCallback { get; set; }

        public bool CanExecute(object parameter)
        {
            return this.CanExecuteCallback == null || this.CanExecuteCallback(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            this.ExecuteCallback?.Invoke(parameter);
        }
    }
}
