using SelleVan.Movie.Interface;
using System;

namespace SelleVan.Preview.Interface
{
    /// <summary>
    /// An item was selected in the preview.
    /// </summary>
    public class PreviewSelectedChangedEventArgs : EventArgs
    {
        public PreviewSelectedChangedEventArgs(ItemId itemID)
        {
            ItemID = itemID;
        }

        public ItemId ItemID { get; private set; }
    }
}
