using System;

namespace CalmeVan.Helper
{
    /// <summary>
    /// The editor's delegate command: NVCommon's, under the name the editor's files use.
    /// </summary>
    public class DelegateCommand<T> : SelleVan.Common.DelegateCommand<T>
    {
        public DelegateCommand(Action<T> executeMethod)
            : base(executeMethod)
        {
        }
    }
}
