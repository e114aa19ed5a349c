using System;
using System.Collections.Generic;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// Hands the items that a query found to its Finished handlers.
    /// </summary>
    public class ResultEventArgs<T> : EventArgs
    {
        public ResultEventArgs(IList<T> items)
        {
            Items = items;
        }

        public IList<T> Items { get; private set; }
    }
}
