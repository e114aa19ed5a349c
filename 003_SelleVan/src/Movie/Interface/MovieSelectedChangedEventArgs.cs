using System;

namespace SelleVan.Movie.Interface
{
    /// <summary>
    /// The selected movie item changed from OldItem to NewItem (null for none).
    /// </summary>
    public class MovieSelectedChangedEventArgs : EventArgs
    {
        public MovieSelectedChangedEventArgs(IMovieItem oldItem, IMovieItem newItem)
        {
            OldItem = oldItem;
            NewItem = newItem;
        }

        public IMovieItem OldItem { get; private set; }

        public IMovieItem NewItem { get; private set; }
    }
}
