using System;
using System.Collections;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Provides data for the <see cref="INotifyCustomCollectionChanged.CustomCollectionChanged"/> event.
    /// </summary>
    public class NotifyCustomCollectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the action that caused the event.
        /// </summary>
        /// <value>A <see cref="NotifyCustomCollectionChangedAction"/> value that describes
        /// the action that caused the event.</value>
        public NotifyCustomCollectionChangedAction Action { get; private set; }

        /// <summary>
        /// Gets the list of new items involved in the change.
        /// </summary>
        public IEnumerable NewItems { get; private set; }

        /// <summary>
        /// Gets the list of items affected by a <see cref="NotifyCustomCollectionChangedAction.Replace"/> event.
        /// </summary>
        public IEnumerable OldItems { get; private set; }
        #region constructor

        /// <summary>
        /// Creates a new instance of the <see cref="NotifyCustomCollectionChangedEventArgs"/> 
        /// using the specified action, old items, new items.
        /// </summary>
        /// <param name="action">The changed action.</param>
        /// <param name="newItems">The new items that are affected by the change.</param>
        /// <param name="oldItems">The old items that are affected by the change.</param>
        public NotifyCustomCollectionChangedEventArgs(NotifyCustomCollectionChangedAction action, IEnumerable newItems, IEnumerable oldItems)
        {
            // Values are stored as given. Either list may be null, and nothing checks that the
            // lists fit the action.
            Action = action;
            NewItems = newItems;
            OldItems = oldItems;
        }

        #endregion
    }
}
