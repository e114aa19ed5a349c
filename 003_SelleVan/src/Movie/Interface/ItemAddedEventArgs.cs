using System;
using System.Collections.Generic;

namespace SelleVan.Movie.Interface
{
    /// <summary>
    /// Items were added to the timeline.
    /// </summary>
    public class ItemAddedEventArgs : EventArgs
    {
        public ItemAddedEventArgs(List<IMovieItem> addedItems)
        {
            AddedItems = addedItems;
        }

        public List<IMovieItem> AddedItems { get; private set; }
    }
}
