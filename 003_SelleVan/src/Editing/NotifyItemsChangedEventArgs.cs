/*
 * Describes a change to visual items: an action plus the lists of new and old items. Only code in
 * the same assembly can create or read it.
 */
using System;
using System.Collections.Generic;

namespace SelleVan.Editing
{
    internal sealed class NotifyItemsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Leaves Action at its default value and both lists null.
        /// </summary>
        internal NotifyItemsChangedEventArgs()
        {
        }
        internal NotifyItemsChangedEventArgs(NotifyItemsChangedAction action, IList<VisualItem> newItems, IList<VisualItem> oldItems)
        {
            Action = action;
            NewItems = newItems;
            OldItems = oldItems;
        }

        /// <summary>
        /// Single-item form: for Remove the item goes into OldItems, for any other action into
        /// NewItems, and the list that is not used stays null.
        /// </summary>
        internal NotifyItemsChangedEventArgs(NotifyItemsChangedAction action, VisualItem changedItem)
        {
            Action = action;
            if (Action == NotifyItemsChangedAction.Remove)
            {
                OldItems = new List<VisualItem>();
                OldItems.Add(changedItem);
            }
            else
            {
                NewItems = new List<VisualItem>();
                NewItems.Add(changedItem);
            }
        }

        internal NotifyItemsChangedAction Action
        {
            get;
            private set;
        }

        internal IList<VisualItem> NewItems
        {
            get;
            private set;
        }

        internal IList<VisualItem> OldItems
        {
            get;
            private set;
        }
    }
}
