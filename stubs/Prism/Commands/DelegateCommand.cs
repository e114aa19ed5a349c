// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
using System;

namespace Microsoft.Practices.Prism.Commands
{
    /// <summary>
    /// A command without parameter. With no can-execute delegate it can always execute.
    /// </summary>
    public class DelegateCommand : DelegateCommandBase
    {
        public DelegateCommand(Action executeMethod)
            : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
            : base(o => executeMethod(), o => canExecuteMethod())
        {
            if (executeMethod == null || canExecuteMethod == null)
                throw new ArgumentNullException("executeMethod");
        }

        public bool CanExecute()
        {
            return CanExecute(null);
        }

        public void Execute()
        {
            Execute(null);
        }
    }
}
