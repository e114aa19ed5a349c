/*
 * Music publishing item that keeps its own artist, album, duration and title values for publishing
 * and refreshes them whenever the matching property of the wrapped library item changes.
 */
using System.ComponentModel;
using Ellemex.Framework.MediaLibrary.Extensions;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Resources;

namespace Elnolin.ViewModels
{
    public class PublishItemMusic : PublishItemLibraryViewModel
    {
        private string publishArtist;
        private string publishAlbum;
        private double publishDuration;

        public string PublishArtist
        {
            get
            {
                return publishArtist;
            }
            set
            {
                // Raises the change notification only when the value actually differs, so
                // assigning the same artist again is silent; the album and duration setters follow
                // the same rule.
                if (value != publishArtist)
                {
                    publishArtist = value;
                    ReportPropertyChanged("PublishArtist");
                }
            }
        }

        public string PublishAlbum
        {
            get
            {
                return publishAlbum;
            }
            set
            {
                if (value != publishAlbum)
                {
                    publishAlbum = value;
                    ReportPropertyChanged("PublishAlbum");
                }
            }
        }

        public double PublishDuration
        {
            get
            {
                return publishDuration;
            }
            set
            {
                // Exact double comparison: setting a duration of 185.0 seconds twice raises a
                // single notification.
                if (value != publishDuration)
                {
                    publishDuration = value;
                    ReportPropertyChanged("PublishDuration");
                }
            }
        }

        public PublishItemMusic(int newPosition, LibraryItemViewModel itemViewModel): base(newPosition, itemViewModel) 
        {
        }

        protected override void WrappedItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null event argument skips the refresh but is still passed on to the base handler
            // below.
            if (e != null)
            {
                // Each branch copies one wrapped-item property into its publish field; names are
                // matched case-sensitively, and any other property name changes nothing here.
                if (e.PropertyName.Equals("Album"))
                {
                    PublishAlbum = ItemContext.Album.OrFallback(Strings.IDS_UNKNOWN_ALBUM);
                }
                else if (e.PropertyName.Equals("Artist"))
                {
                    PublishArtist = ItemContext.Artist.OrFallback(Strings.IDS_UNKNOWN_ALBUM);
                }
                else if (e.PropertyName.Equals("Duration"))
                {
                    // Duration is stored as total seconds, so 3 minutes 5 seconds becomes 185.0.
                    PublishDuration = ItemContext.Duration.TotalSeconds;
                }
                else if (e.PropertyName.Equals("DisplayName"))
                {
                    PublishTitle = ItemContext.DisplayName;
                }
            }

            // Called after the publish fields are updated, for every notification whatever its
            // property name.
            base.WrappedItemPropertyChanged(sender, e);

        }

    }
}
