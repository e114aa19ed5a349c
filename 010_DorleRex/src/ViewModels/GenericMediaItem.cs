/*
 * Holds one media file's descriptive fields for display and editing, and raises property-change
 * notifications so bound views update. The Uri-based constructors run Initialize, which stores the
 * Uri, derives FileName and Extension from its local path and sets MediaKind to Video. The copy
 * constructors instead take most fields from another IUIMediaItem. The Editing* properties trim or
 * parse their input and report the underlying property only when the value really changes. Refresh
 * re-runs Initialize and then announces every public property as changed. IsMarked, IsHidden,
 * IsInLibrary and IsFileRemoved always return false.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Media;

namespace DorleRex.ViewModels
{
    public class GenericMediaItem : INotifyPropertyChanged, IUIMediaItem, IMediaItem, IMediaItemBase
    {
        public string HashValue { get; set; }

        private ImageSource thumbnail;

        // item file path
        protected Uri uri;

        /// <summary>
        /// Backing field for MediaKind; it keeps the enum default when the string constructor is
        /// given a path that isn't an absolute URI.
        /// </summary>
        private MediaKind mediaKind;

        /// <summary>
        /// Sets nothing, so Uri stays null until a subclass assigns it; EventName and IsFileOffline
        /// read Uri.LocalPath and need it set.
        /// </summary>
        public GenericMediaItem()
        {
        }

        // Creates an instance of a MediaItem for the file located at PathtoFile
        public GenericMediaItem(
            string filePath, bool needGetMetadata = true)
        {
            Uri fileUri;
            // Only an absolute path or URI is accepted; for a relative path Initialize is skipped,
            // so Uri, FileName and Extension stay null and MediaKind keeps its default.
            if (Uri.TryCreate(filePath, UriKind.Absolute, out fileUri))
            {
                Initialize(fileUri, needGetMetadata);
            }

            if (mediaKind == MediaKind.Video)
            {
                Uri thumbUri =
                    new Uri("pack://application:,,,/EllemexMediaPlayer;Component/Resources/Icons/video.png");
            }
            else
            {
                Uri thumbUri =
                    new Uri("pack://application:,,,/EllemexMediaPlayer;Component/Resources/Icons/music.png");
            }
        }

        public GenericMediaItem(Uri itemUri)
        {
            // Always asks for metadata, unlike the path constructor where that is optional.
            Initialize(itemUri, true);
        }

        public GenericMediaItem(IUIMediaItem other)
        {
            // Checked before any copying, so a null source never leaves a half-filled item.
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            // Copies values field by field; Thumbnail, MediaKind, ErrorState, HashValue, IsPlaying
            // and IsActive are not taken from other and keep their defaults. No change events fire
            // here because nothing can be subscribed yet.
            Uri = other.Uri;
            Artist = other.Artist;
            AlbumArtist = other.AlbumArtist;
            Title = other.Title;
            Album = other.Album;
            Genre = other.Genre;
            Duration = other.Duration;
            TrackNumber = other.TrackNumber;
            ProductionYear = other.ProductionYear;
            Width = other.Width;
            Height = other.Height;
            AspectRatio = other.AspectRatio;
            FileCreationTime = other.FileCreationTime;
            FileModificationTime = other.FileModificationTime;
            ItemCreationTime = other.ItemCreationTime;
            FileSize = other.FileSize;
            MimeType = other.MimeType;
            DiskNumber = other.DiskNumber;
            FileName = other.FileName;
            Extension = other.Extension;
            IsProtectedContent = other.IsProtectedContent;
            PostProcessingRotation = other.PostProcessingRotation;
            Rating = other.Rating;
            Longitude = other.Longitude;
            Latitude = other.Latitude;
        }

        /// <summary>
        /// The chained this(other) runs first, so the null check and field copy finish before the
        /// thumbnail is applied.
        /// </summary>
        public GenericMediaItem(IUIMediaItem other, ImageSource thumbnail) : this(other)
        {
            // A null thumbnail keeps the property unset instead of overwriting it.
            if (thumbnail != null)
            {
                Thumbnail = thumbnail;
            }
        }

        // Refreshes the item if its file has changed
        public void Refresh()
        {
            // Re-reads path-derived fields and metadata from the current Uri and clears Thumbnail;
            // the all-properties report comes last so listeners read the refreshed values.
            Initialize(this.Uri, true);
            Thumbnail = null;
            ReportAllPropertiesChanged();
        }

        // Initializes the item
        private void Initialize(Uri itemUri, bool needGetMetadata)
        {
            // Uri must be stored first because RetriveFileInfo reads Uri.LocalPath.
            this.Uri = itemUri;
            RetriveFileInfo();
            if (needGetMetadata)
            {
                RetriveMetaData();
            }
        }

        private void RetriveMetaData()
        {
        }

        // retrieves information about the file
        private void RetriveFileInfo()
        {
            FileName = Path.GetFileNameWithoutExtension(Uri.LocalPath);
            Extension = Path.GetExtension(Uri.LocalPath);
            MediaKind = MediaKind.Video;
        }

        public float AspectRatio { get; set; }

        /// <summary>
        /// ToString returns this too, so the item shows as its file name wherever it is turned into
        /// text.
        /// </summary>
        public string DisplayName => FileName;

        public Uri Uri
        {
            get => uri;
            protected set => uri = value;
        }

        // Gets the artist or ""

        public string Artist { get; private set; }

        // Artist ...

        public string EditingArtist
        {
            get => Artist;
            set
            {
                // Null input is ignored; otherwise the trimmed text is compared with Artist, so "
                // Bob " after "Bob" raises nothing. The change is reported under Artist, not
                // EditingArtist.
                if (value != null)
                {
                    var artist = value.Trim();
                    if (artist != Artist)
                    {
                        Artist = value.Trim();
                        ReportPropertyChanged(nameof(Artist));
                    }
                }
            }
        }

        // Gets the album artist or ""

        public string AlbumArtist { get; set; }

        // Gets the title or ""

        public string Title { get; set; }

        // Gets the title or ""

        public string EditingTitle
        {
            get => Title;
            set
            {
                // Same rule as EditingArtist: null is ignored, the trimmed value is stored, and
                // the event is named Title.
                if (value != null)
                {
                    var title = value.Trim();
                    if (title != Title)
                    {
                        Title = value.Trim();
                        ReportPropertyChanged(nameof(Title));
                    }
                }
            }
        }

        // Gets the album or ""

        public string Album { get; set; }

        // Album ...

        public string EditingAlbum
        {
            get => Album;
            set
            {
                // Trimming happens before the comparison, so whitespace-only input becomes an
                // empty Album that is still stored and reported if it differs.
                if (value != null)
                {
                    var album = value.Trim();
                    if (album != Album)
                    {
                        Album = album;
                        ReportPropertyChanged(nameof(Album));
                    }
                }
            }
        }

        // Gets the genre or ""

        public string Genre { get; set; }

        // Genre ...

        public string EditingGenre
        {
            get => Genre;
            set
            {
                // Same trim, compare and report sequence as EditingAlbum, reported under Genre.
                if (value != null)
                {
                    var genre = value.Trim();
                    if (genre != Genre)
                    {
                        Genre = genre;
                        ReportPropertyChanged(nameof(Genre));
                    }
                }
            }
        }

        // Gets the stream duration or TimeSpan.Zero

        public TimeSpan Duration { get; set; }

        // Gets the track number

        public int TrackNumber { get; private set; }

        // Gets the formatted track number or ""

        public string FormattedTrackNumber
        {
            get
            {
                // Zero or negative means no track number and shows as an empty string; otherwise
                // plain digits, so 7 gives "7".
                if (TrackNumber <= 0)
                {
                    return string.Empty;
                }

                return TrackNumber.ToString(CultureInfo.CurrentCulture);
            }
        }

        // TrackNumber ...

        public string EditingTrackNumber
        {
            get
            {
                // Same empty case as FormattedTrackNumber, but padded to at least two digits: 7
                // gives "07" and 123 stays "123".
                if (TrackNumber <= 0)
                {
                    return string.Empty;
                }
                else
                {
                    return TrackNumber.ToString("00", CultureInfo.CurrentCulture);
                }
            }

            set
            {
                if (value != null)
                {
                    var trackNumberString = value.Trim();
                    var trackNumber = 0;
                    // Text that doesn't parse, zero, negatives and the current value are all
                    // ignored, so an empty string leaves TrackNumber unchanged; " 05 " trims and
                    // parses to 5.
                    if (Int32.TryParse(trackNumberString, out trackNumber) &&
                        trackNumber != TrackNumber &&
                        trackNumber > 0)
                    {
                        TrackNumber = trackNumber;
                        ReportPropertyChanged(nameof(TrackNumber));
                    }
                }
            }
        }

        // Gets the original album's year

        public int ProductionYear { get; private set; }

        // Gets the width

        public int Width { get; private set; }

        // Gets the height

        public int Height { get; private set; }

        // Gets the file creation time

        public DateTime FileCreationTime { get; private set; }

        // Gets the file modification time

        public DateTime FileModificationTime { get; private set; }

        // Gets the best item creation time

        public DateTime ItemCreationTime { get; private set; }

        // Gets the media item import time

        public virtual DateTime ItemImportTime => DateTime.MinValue;

        // Gets whether the item has protected content

        public bool? IsProtectedContent { get; private set; }

        // Gets the default thumbnail

        public ImageSource DefaultThumbnail => null;

        // Gets the thumbnail or null

        public ImageSource Thumbnail { get; set; }

        // Gets the file size

        public long FileSize { get; protected set; }

        // Gets the mime type

        public string MimeType { get; private set; }

        // Gets the media item kind

        public MediaKind MediaKind
        {
            get => mediaKind;

            set
            {
                // Assigns only on change and raises no notification, so bindings to MediaKind
                // don't hear about updates made through this setter.
                if (mediaKind != value)
                {
                    mediaKind = value;
                }
            }
        }

        // Gets the name of the folder that holds the file

        public string EventName
        {
            // Name of the folder holding the file: D:\clips\beach\a.mp4 gives "beach".
            get { return Path.GetFileName(Path.GetDirectoryName(Uri.LocalPath)); }
        }

        // Gets if this media file is a favorite

        public bool IsMarked => false;

        public int DiskNumber { get; private set; }

        // Gets if the item is hidden

        public bool IsHidden => false;

        // Gets whether the file has been removed

        public bool IsFileRemoved => false;

        // Gets whether the item is in error

        public ErrorState ErrorState { get; private set; }

        // Gets if the item is in library

        public bool IsInLibrary => false;

        public bool IsDeleted { get; set; }

        public string FileName { get; set; }

        public string Extension { get; set; }

        // Sets if this item is a favorite

        public void SetIsMarked(bool value)
        {
        }

        // Sets whether the item is in error

        public void SetErrorState(ErrorState value)
        {
            // Raises ErrorState only when the value differs, so repeated sets with the same value
            // stay silent.
            if (ErrorState != value)
            {
                ErrorState = value;
                ReportPropertyChanged(nameof(ErrorState));
            }
        }

        // Sets the post-processing rotation

        public void SetPostProcessingRotation(int value)
        {
            // Same change-only pattern; assigning PostProcessingRotation through its public setter
            // raises no event.
            if (PostProcessingRotation != value)
            {
                PostProcessingRotation = value;

                ReportPropertyChanged(nameof(PostProcessingRotation));
            }
        }

        public void SetIsHidden(bool value)
        {
            // Always reports a trace failure and changes nothing; IsHidden stays false.
            Trace.Fail(@"Generic items can't be hidden");
        }

        // Gets whether the file is currently offline

        public bool IsFileOffline
        {
            // Offline means the root of the path, such as the drive C:\, doesn't exist; a missing
            // file on a present drive still counts as online.
            get { return !Directory.Exists(Path.GetPathRoot(Uri.LocalPath)); }
        }

        // Gets the post-processing rotation

        public int PostProcessingRotation { get; set; }

        // Gets the rating

        public int Rating { get; private set; }

        // -----------------------------------------------
        // INotifyPropertyChanged
        // -----------------------------------------------

        // INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        // Reports that some properties have changed
        protected void ReportPropertyChanged(params string[] propertyNames)
        {
            // The handler is copied once so a subscriber removed between the null check and the
            // call can't cause a null invocation. The null-array check runs only when someone is
            // listening.
            var handler = PropertyChanged;
            if (handler != null)
            {
                if (propertyNames == null)
                {
                    throw new ArgumentNullException(nameof(propertyNames));
                }

                // One event per name, in the order given.
                foreach (var propertyName in propertyNames)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        // Reports that all properties have changed
        protected void ReportAllPropertiesChanged()
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                // TypeDescriptor lists the object's public properties, so every bindable property,
                // including the Editing* and computed ones, is announced and re-read by listeners.
                foreach (PropertyDescriptor propertyDescriptor in TypeDescriptor.GetProperties(this))
                {
                    handler(this, new PropertyChangedEventArgs(propertyDescriptor.Name));
                }
            }
        }

        public override string ToString()
        {
            return DisplayName;
        }

        public double Longitude { get; private set; }

        public double Latitude { get; private set; }

        bool isPlaying;

        bool isActive;

        public bool IsPlaying
        {
            get { return isPlaying; }
            set
            {
                // Raised only on a real change; IsActive below follows the same rule.
                if (isPlaying != value)
                {
                    isPlaying = value;
                    ReportPropertyChanged(nameof(IsPlaying));
                }
            }
        }

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                if (isActive != value)
                {
                    isActive = value;
                    ReportPropertyChanged(nameof(IsActive));
                }
            }
        }
    }
}
