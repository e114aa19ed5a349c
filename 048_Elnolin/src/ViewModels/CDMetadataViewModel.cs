using System.Collections.ObjectModel;
using System.Windows.Media;
using Elnolin.Sdk.ViewModels;
using GracenoteLib;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The information of an audio CD as the hub shows and edits it (album, artist, genre, year, cover, tracks), with
    /// the disc record of the CD-information service it came from.
    /// </summary>
    public class CDMetadataViewModel : ViewModelBase
    {
        private string albumName;
        private string artist;
        private string genre;
        private int productionYear;
        private ImageSource cdCover;
        private bool isCompilation;
        private ObservableCollection<CDTrackMediaItem> tracks = new ObservableCollection<CDTrackMediaItem>();

        /// <summary>
        /// The table of contents of the CD (what identifies the disc to the CD-information service).
        /// </summary>
        public string TOC { get; set; }

        /// <summary>
        /// The disc record of the CD-information service.
        /// </summary>
        public NDisc DiscInfo { get; set; }

        public string AlbumName
        {
            get { return albumName; }
            set
            {
                if (albumName != value)
                {
                    albumName = value;
                    ReportPropertyChanged(nameof(AlbumName));
                }
            }
        }

        public string Artist
        {
            get { return artist; }
            set
            {
                if (artist != value)
                {
                    artist = value;
                    ReportPropertyChanged(nameof(Artist));
                }
            }
        }

        public string Genre
        {
            get { return genre; }
            set
            {
                if (genre != value)
                {
                    genre = value;
                    ReportPropertyChanged(nameof(Genre));
                }
            }
        }

        public int ProductionYear
        {
            get { return productionYear; }
            set
            {
                if (productionYear != value)
                {
                    productionYear = value;
                    ReportPropertyChanged(nameof(ProductionYear));
                }
            }
        }

        public ImageSource CDCover
        {
            get { return cdCover; }
            set
            {
                if (cdCover != value)
                {
                    cdCover = value;
                    ReportPropertyChanged(nameof(CDCover));
                }
            }
        }

        /// <summary>
        /// The cover picture as the COM stream the disc record keeps.
        /// </summary>
        public object CDCoverStream { get; set; }

        public string CDCoverMime { get; set; }

        public bool IsCoverFromGracenote { get; set; }

        public bool IsCompilation
        {
            get { return isCompilation; }
            set
            {
                if (isCompilation != value)
                {
                    isCompilation = value;
                    ReportPropertyChanged(nameof(IsCompilation));
                }
            }
        }

        /// <summary>
        /// Whether every track has the album's artist.
        /// </summary>
        public bool IsArtistOfTracksTheSameWithAlbum { get; set; }

        public ObservableCollection<CDTrackMediaItem> Tracks
        {
            get { return tracks; }
            set
            {
                if (tracks != value)
                {
                    tracks = value;
                    ReportPropertyChanged(nameof(Tracks));
                }
            }
        }
    }
}
