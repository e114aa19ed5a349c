using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// One photo or video album (a playlist of the library) as the album managers list it: the
    /// item context of its sidebar entry and of the album browsing screen.
    /// </summary>
    public class AlbumViewModel : ViewModelBase
    {
        private string albumName;

        public AlbumViewModel(Playlist entity)
        {
            PlaylistKey = entity.PKPlaylist;
            albumName = entity.Name;
        }

        public long PlaylistKey { get; private set; }

        public string AlbumName
        {
            get { return albumName; }
            set
            {
                if (albumName != value)
                {
                    albumName = value;
                    ReportPropertyChanged("AlbumName");
                }
            }
        }

        public override string ToString()
        {
            return albumName;
        }
    }
}
