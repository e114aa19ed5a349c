using System;
using System.Windows.Input;

namespace Ellemex.Library
{
    /// <summary>
    /// ICommand that runs delegates. It can always execute when no CanExecuteCallback is set, and
    /// does nothing when no ExecuteCallback is set.
    /// </summary>
    public class GenericCommand : ICommand
    {
        public GenericCommand()
        {
        }

        public GenericCommand(Action<object> executeCallback)
        {
            ExecuteCallback = executeCallback;
        }

        public Action<object> ExecuteCallback { get; set; }

        public Func<object, bool> CanExecuteCallback { get; set; }

        /// <summary>
        /// The view model that plays what the command starts (a play command's player screen), when
        /// the command has one; the play-to menu reads it.
        /// </summary>
        public Type PlayingViewModelType { get; set; }

        /// <summary>
        /// Goes through CommandManager.RequerySuggested, so WPF asks again on its own requery events.
        /// </summary>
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
            {
                ExecuteCallback(parameter);
            }
        }
    }
}
