using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// One music playlist of the library as the playlist manager lists it: the item context of its
    /// sidebar entry and of the playlist screen ("MainViewMode.PlaylistEdit").
    /// </summary>
    public class LibraryPlaylistViewModel : ViewModelBase
    {
        private string name;
        private int itemCount;

        public LibraryPlaylistViewModel(Playlist entity, int itemCount)
        {
            PlaylistKey = entity.PKPlaylist;
            name = entity.Name;
            this.itemCount = itemCount;
        }

        public long PlaylistKey { get; private set; }

        /// <summary>
        /// Playlists of the library are the program's own (not iTunes or Windows Media Player ones).
        /// </summary>
        public PlaylistKind PlaylistKind
        {
            get { return PlaylistKind.NormalPlaylist; }
        }

        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    ReportPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// The number of files in the playlist.
        /// </summary>
        public int ItemCount
        {
            get { return itemCount; }
            set
            {
                if (itemCount != value)
                {
                    itemCount = value;
                    ReportPropertyChanged("ItemCount");
                }
            }
        }

        public override string ToString()
        {
            return name;
        }
    }
}
