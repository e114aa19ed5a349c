/*
 * Wraps disc-info match results from the D2DCOM interfaces into view-model objects for display and
 * selection. GracenoteVM turns each IDiskInfo in the matches into a DiscInfoVM, which copies the
 * album fields and builds one TrackInfoVM per ITrackInfo. Only GracenoteVM raises change
 * notifications, and only for the selected entry.
 */
using D2DCOM;
using Disc2Device.Helper;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace Disc2Device.ViewModels
{
    public class GracenoteVM : NotifyPropertyBase
    {
        private DiscInfoVM _selectedCDInfo = null;

        public GracenoteVM(IDiskInfos matches)
        {
            // OfType skips entries that are not IDiskInfo; with no matches the list is empty and
            // SelectedCDInfo stays null.
            CDInfos = new ObservableCollection<DiscInfoVM>(
                matches.OfType<IDiskInfo>().Select<IDiskInfo, DiscInfoVM>(o => { return new DiscInfoVM(o); }));
            SelectedCDInfo = CDInfos.FirstOrDefault();
        }

        public ObservableCollection<DiscInfoVM> CDInfos { get; private set; }

        public DiscInfoVM SelectedCDInfo
        {
            get { return _selectedCDInfo; }
            set
            {
                // A notification is raised only when a different instance is selected, so
                // selecting the same item again is silent.
                if (_selectedCDInfo != value)
                {
                    this._selectedCDInfo = value;
                    this.OnPropertyChanged("SelectedCDInfo");
                }
            }
        }
    }

    public class TrackInfoVM
    {
        public int Number
        { get; private set; }

        public string title
        { get; private set; }

        public string Artist
        { get; private set; }

        public TrackInfoVM(ITrackInfo track)
        {
            // A null track leaves the defaults: Number 0, title and Artist null.
            if (track != null)
            {
                Number = track.Number;
                title = track.title;
                Artist = track.Artist;
            }
        }
    }

    public class DiscInfoVM
    {
        public IDiskInfo DiscInfo
        { get; private set; }

        public string AlbumArtist
        { get; private set; }

        public string AlbumName
        { get; private set; }

        public int AlbumYear
        { get; private set; }

        public List<TrackInfoVM> Tracks
        { get; private set; }

        public DiscInfoVM(IDiskInfo info)
        {
            // A null info leaves every property at its default, including a null Tracks list.
            if (info != null)
            {
                this.DiscInfo = info;
                this.AlbumName = info.AlbumName;
                this.AlbumYear = info.AlbumYear;
                this.AlbumArtist = info.AlbumArtist;
                this.Tracks = new List<TrackInfoVM>(
                    info.Tracks.OfType<ITrackInfo>().Select<ITrackInfo, TrackInfoVM>(o => { return new TrackInfoVM(o); }));
            }
        }
    }
}
