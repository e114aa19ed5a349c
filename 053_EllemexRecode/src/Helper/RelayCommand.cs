/*
 * Adapts delegates to WPF's ICommand: Execute calls the stored action and CanExecute calls the
 * optional predicate, so view models can expose commands without writing a class for each.
 */
using System;
using System.Windows.Input;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// A command that runs the given action with its parameter; without a condition it can
    /// always run.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            // A missing action fails at construction rather than on the first execution.
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            // CanExecuteChanged is raised only through this method. Callers must call it whenever
            // the predicate's answer may have changed, or bound controls keep their old enabled
            // state.
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
