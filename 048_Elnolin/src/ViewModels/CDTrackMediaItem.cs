using System;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// A track of an audio CD as the CD information shows and edits it.
    /// </summary>
    public class CDTrackMediaItem : ViewModelBase
    {
        private int trackNumber;
        private string title;
        private string artist;

        public CDTrackMediaItem()
        {
        }

        /// <summary>
        /// A copy of the track (edits of the copy leave the track as it is).
        /// </summary>
        public CDTrackMediaItem(CDTrackMediaItem track)
        {
            if (track == null)
            {
                throw new ArgumentNullException(nameof(track));
            }

            trackNumber = track.TrackNumber;
            title = track.Title;
            artist = track.Artist;
        }

        public int TrackNumber
        {
            get { return trackNumber; }
            set
            {
                if (trackNumber != value)
                {
                    trackNumber = value;
                    ReportPropertyChanged(nameof(TrackNumber));
                }
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                if (title != value)
                {
                    title = value;
                    ReportPropertyChanged(nameof(Title));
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
    }
}
