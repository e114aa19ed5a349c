using System;
using System.Windows.Input;

namespace Ellemex.Library
{
    /// <summary>
    /// A command that can never execute; bound where no action is available.
    /// </summary>
    public sealed class NullCommand : ICommand
    {
        public static readonly NullCommand Default = new NullCommand();

        private NullCommand()
        {
        }

        event EventHandler ICommand.CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return false;
        }

        public void Execute(object parameter)
        {
        }
    }
}
