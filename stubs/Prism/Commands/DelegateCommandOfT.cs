// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
using System;

namespace Microsoft.Practices.Prism.Commands
{
    /// <summary>
    /// A command whose parameter is converted to T; a null parameter gives default(T).
    /// </summary>
    public class DelegateCommand<T> : DelegateCommandBase
    {
        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, o => true)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
            : base(o => executeMethod(Convert(o)), o => canExecuteMethod(Convert(o)))
        {
            if (executeMethod == null || canExecuteMethod == null)
                throw new ArgumentNullException("executeMethod");
        }

        public bool CanExecute(T parameter)
        {
            return base.CanExecute(parameter);
        }

        public void Execute(T parameter)
        {
            base.Execute(parameter);
        }

        private static T Convert(object parameter)
        {
            return parameter == null ? default(T) : (T)parameter;
        }
    }
}
