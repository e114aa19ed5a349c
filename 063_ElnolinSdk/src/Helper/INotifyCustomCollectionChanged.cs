using System;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Notifies listeners of changes to a collection.
    /// </summary>
    public interface INotifyCustomCollectionChanged
    {
        /// <summary>
        /// Occurs when an item is added, removed, changed, moved, or the entire list is refreshed. 
        /// </summary>
        event EventHandler<NotifyCustomCollectionChangedEventArgs> CustomCollectionChanged;
    }
}
