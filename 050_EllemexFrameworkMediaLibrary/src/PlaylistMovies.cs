using System.Collections.Generic;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// The movie files of an album (playlist), in album order.
    /// </summary>
    public class PlaylistMovies
    {
        public PlaylistMovies(IList<File> items)
        {
            Items = items;
        }

        public IList<File> Items { get; private set; }
    }
}
