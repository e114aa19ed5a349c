using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Collection used to collect all the broken items. Subscribe on CollectionChanged to get notified.
    /// </summary>
    public class BrokenItemsCollection : ObservableCollection<object>
    {
        /// <summary>
        /// Adds multiple items to the collection.
        /// </summary>
        public void AddRange(IEnumerable<object> newItems)
        {
            // A null sequence throws before anything is added, so the collection stays unchanged.
            if (newItems == null)
                throw new ArgumentNullException("newItems");

            // Items are added one at a time. Each raises its own CollectionChanged, and duplicates
            // are kept.
            foreach (object item in newItems)
                Add(item);
        }
    }
}
