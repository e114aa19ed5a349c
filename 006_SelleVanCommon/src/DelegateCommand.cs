using System;

namespace SelleVan.Common
{
    /// <summary>
    /// The programs' delegate command: Prism's DelegateCommand under the namespace the callers use.
    /// </summary>
    public class DelegateCommand<T> : Microsoft.Practices.Prism.Commands.DelegateCommand<T>
    {
        public DelegateCommand(Action<T> executeMethod)
            : base(executeMethod)
        {
        }

        public DelegateCommand(Action<T> executeMethod, System.Func<T, bool> canExecuteMethod)
            : base(executeMethod, canExecuteMethod)
        {
        }
    }
}
