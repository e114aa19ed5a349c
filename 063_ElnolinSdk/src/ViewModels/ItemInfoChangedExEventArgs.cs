using System.Collections.Generic;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// An item information change that names the library files (keys) it touched.
    /// </summary>
    public class ItemInfoChangedExEventArgs : ItemInfoChangedEventArgs
    {
        public IList<long> ModifiedItems { get; set; }
    }
}
