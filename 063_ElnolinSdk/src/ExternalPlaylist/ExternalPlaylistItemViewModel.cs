/*
 * Abstract base for playlist entries that come from an outside source, exposing media-item
 * properties with change notification. Each settable property stores its value in a field and
 * raises PropertyChanged through ReportPropertiesChanged, and the tag properties first call the
 * LoadProperties hook so a subclass can fill them on demand. Ordering and the ==, !=, < and >
 * operators all rest on a case-insensitive comparison of the Uri's local path, while
 * Equals(IExternalPlaylistItemViewModel) compares the tag fields one by one. Thumbnails start as
 * the default music image and are replaced when a scheduled background task finishes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Media;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.ExternalPlaylist
{
    public abstract class ExternalPlaylistItemViewModel : IExternalPlaylistItemViewModel
    {
        #region Compare

        /// <summary>
        /// Always false; SetIsMarked does nothing, so the mark state never changes.
        /// </summary>
        public bool IsMarked => false;

        /// <summary>
        /// The hash rests on Uri alone, so items with the same Uri hash alike whatever their tags.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Uri.GetHashCode();
        }

        public override bool Equals( object obj )
        {
            IExternalPlaylistItemViewModel cmp = obj as IExternalPlaylistItemViewModel;
            // Because cmp has the interface type, the class's == overload cannot take it, so this
            // == cmp is a reference test and is true only when obj is this same instance.
            return (cmp != null) && (this == cmp);
        }

        public virtual bool Equals( IExternalPlaylistItemViewModel other )
        {
            // Every getter here except Uri runs LoadProperties on its item first, so comparing can
            // trigger loading on both sides; strings compare with ordinal == and Uri with its own
            // equality operator.
            return ( ( other != null )
                  && ( this.DisplayName == other.DisplayName )
                  && ( this.Album == other.Album )
                  && ( this.Artist == other.Artist )
                  && ( this.Genre == other.Genre )
                  && ( this.Title == other.Title )
                  && ( this.Duration == other.Duration )
                  && ( this.ProductionYear == other.ProductionYear )
                  && ( this.TrackNumber == other.TrackNumber )
                  && ( this.Uri == other.Uri )
                  );
        }

        public int CompareTo( object obj )
        {
            IExternalPlaylistItemViewModel cmp = obj as IExternalPlaylistItemViewModel;
            if( obj == null )
                return 1;

            return this.CompareTo( cmp );
        }

        public int CompareTo( IExternalPlaylistItemViewModel other )
        {
            if( other == null )
                throw new ArgumentNullException( "other" );
            else
            {
                // A missing Uri counts as the empty string, so it sorts before any item that has a
                // path. Example: "C:\Music\a.mp3" against "c:\music\A.MP3" gives 0, so == holds
                // for those two items.
                var left = (this.Uri == null) ? string.Empty : this.Uri.LocalPath;
                var right = (other.Uri == null) ? string.Empty : other.Uri.LocalPath;
                return string.Compare( left, right, StringComparison.OrdinalIgnoreCase );
            }
        }


        private int position;
        /// <summary>
        /// Setting it raises PropertyChanged for Position even when the value is unchanged, as
        /// every notifying setter in this class does.
        /// </summary>
        public int Position
        {
            get => position;
            set {
                this.position = value;

                ReportPropertiesChanged( "Position" );
            }
        }

        /// <summary>
        /// Position changes go through the Position setter; this method only emits a Trace.Fail
        /// diagnostic and changes nothing.
        /// </summary>
        public void SetPosition( int newPosition )
        {
            Trace.Fail( "SetPosition(int newPosition) call unexpected in ExternalPlaylistItemViewModel" );
        }

        /// <summary>
        /// Copies the tags and Uri through the setters, so each one raises its own PropertyChanged
        /// event, and reading other's getters may first run other's LoadProperties. Position, file
        /// fields and flags stay as they are; a null other is ignored.
        /// </summary>
        public virtual void Update( IExternalPlaylistItemViewModel other )
        {
            if( other == null )
                return;

            this.DisplayName = other.DisplayName;
            this.Artist = other.Artist;
            this.Title = other.Title;
            this.Album = other.Album;
            this.Genre = other.Genre;
            this.Duration = other.Duration;
            this.ProductionYear = other.ProductionYear;
            this.TrackNumber = other.TrackNumber;
            this.Uri = other.Uri;
        }

        /// <summary>
        /// All four operators share Compare, so they order by Uri local path only: two items with
        /// different titles but the same path are ==.
        /// </summary>
        public static bool operator ==( ExternalPlaylistItemViewModel left, ExternalPlaylistItemViewModel right )
        {
            return Compare( left, right ) == 0;
        }

        public static bool operator !=( ExternalPlaylistItemViewModel left, ExternalPlaylistItemViewModel right )
        {
            return Compare( left, right ) != 0;
        }

        public static bool operator >( ExternalPlaylistItemViewModel left, ExternalPlaylistItemViewModel right )
        {
            return Compare( left, right ) > 0;
        }

        public static bool operator <( ExternalPlaylistItemViewModel left, ExternalPlaylistItemViewModel right )
        {
            return Compare( left, right ) < 0;
        }

        private static int Compare( ExternalPlaylistItemViewModel left, ExternalPlaylistItemViewModel right )
        {
            // Casting to object keeps these checks as reference tests instead of recursing into
            // the overloaded ==. Null sorts before any item, and two nulls are equal.
            if( (object)left == (object)right )
                return 0;

            if( (object)left == null )
                return -1;

            if( (object)right == null )
                return 1;

            return left.CompareTo( right );
        }

        #endregion Compare

        #region Property Changed

        public event PropertyChangedEventHandler PropertyChanged;

        protected void ReportPropertiesChanged( params string[] properties )
        {
            if( properties == null )
                throw new ArgumentNullException( "properties" );

            // Copying the handler to a local first means a subscriber removed between the null
            // check and the call cannot leave a null delegate. Called with no names, params gives
            // an empty array and no event is raised; an explicit null array throws.
            var propertyChanged = this.PropertyChanged;
            if( propertyChanged != null )
            {
                foreach( string property in properties )
                    propertyChanged( this, new PropertyChangedEventArgs( property ) );
            }
        }

        #endregion Property Changed

        #region IExternalPlaylistItemViewModel Interface

        private string album;
        public string Album
        {
            get
            {
                // Gives a subclass the chance to fill the backing field before it is returned; the
                // same call precedes each tag getter.
                LoadProperties();
                return this.album;
            }

            set
            { 
                this.album = value;

                ReportPropertiesChanged( "Album" );
            }
        }

        /// <summary>
        /// These members return fixed values that no setter in this class can change.
        /// </summary>
        public string AlbumArtist => string.Empty;


        private string artist;
        public string Artist
        {
            get
            {
                LoadProperties();
                return this.artist;
            }

            set
            {
                this.artist = value;

                ReportPropertiesChanged( "Artist" );
            }
        }

        public float AspectRatio => 0;

        public int DiskNumber => 0;


        private string displayName;
        public string DisplayName
        {
            get
            {
                LoadProperties();
                return displayName;
            }

            set
            {
                displayName = value;

                ReportPropertiesChanged( "DisplayName" );
            }
        }


        private TimeSpan duration;
        public TimeSpan Duration
        {
            get
            {
                LoadProperties();
                return duration;
            }

            set
            {
                duration = value;

                ReportPropertiesChanged( "Duration" );
            }
        }

        public ErrorState ErrorState => ErrorState.None;

        public string EventName => "";


        private string extension;
        /// <summary>
        /// Extension, FileName, FileSize and Uri do not call LoadProperties; they hold only what
        /// was set.
        /// </summary>
        public string Extension
        {
            get => extension;

            set
            {
                extension = value;

                ReportPropertiesChanged( "Extension" );
            }
        }

        /// <summary>
        /// Each time property reads DateTime.Now on every access, so two reads differ and nothing
        /// comes from the file.
        /// </summary>
        public DateTime FileCreationTime => DateTime.Now;

        public DateTime FileModificationTime => DateTime.Now;


        private string fileName;
        public string FileName
        {
            get => fileName;

            set
            {
                fileName = value;

                ReportPropertiesChanged( "FileName" );
            }
        }


        private long fileSize;
        public long FileSize
        {
            get => fileSize;

            set
            {
                fileSize = value;

                ReportPropertiesChanged( "FileSize" );
            }
        }


        private string genre;
        public string Genre
        {
            get
            {
                LoadProperties();
                return this.genre;
            }

            set
            {
                this.genre = value;

                ReportPropertiesChanged( "Genre" );
            }
        }


        public int Height => 0;

        public bool IsDeleted => false;

        public bool IsFileOffline => false;
 
        public bool IsHidden => false;

        public bool IsFileRemoved => false;

        public bool IsInLibrary => false;

        public DateTime ItemCreationTime => DateTime.Now;

        public DateTime ItemImportTime => DateTime.Now;


        public string MimeType => "";

        /// <summary>
        /// A new default MediaObjectId is built on each read.
        /// </summary>
        public MediaObjectId ObjectId => new MediaObjectId();

        public int PostProcessingRotation => 0;


        private int productionYear;
        public int ProductionYear
        {
            get
            {
                LoadProperties();
                return this.productionYear;
            }

            set
            {
                this.productionYear = value;

                ReportPropertiesChanged( "ProductionYear" );
            }
        }

        /// <summary>
        /// These setters and source-update callbacks do nothing, so error state, mark, hidden and
        /// rotation stay at the fixed values above.
        /// </summary>
        public void SetErrorState( ErrorState value )
        {
        }

        public void SetIsMarked( bool value )
        {
        }

        public void SetIsHidden( bool value )
        {
        }

        public void SetPostProcessingRotation( int value )
        {
        }

        public void SourceUpdated( SourceUpdatedOptions options )
        {
        }

        public void SourceUpdating()
        {
        }


        private string title;
        public string Title
        {
            get
            {
                LoadProperties();
                return this.title;
            }

            set
            {
                this.title = value;

                ReportPropertiesChanged( "Title" );
            }
        }


        private int trackNumber;
        public int TrackNumber
        {
            get
            {
                LoadProperties();
                return this.trackNumber;
            }

            set
            {
                this.trackNumber = value;

                ReportPropertiesChanged( "TrackNumber" );
            }
        }

        public int Width => 0;

        public MediaKind MediaKind => MediaKind.Audio;


        private Uri uri;
        public Uri Uri
        {
            get => uri;

            set
            {
                uri = value;

                ReportPropertiesChanged( "Uri" );
            }
        }

        /// <summary>
        /// Plain auto-properties with no change notification, unlike the properties above.
        /// </summary>
        public double Longitude { get; set; }

        public double Latitude { get; set; }

        public string Copyright { get; set; }

        public string Creator { get; set; }

        public string City { get; set; }

        public string Country { get; set; }

        public string CountryCode { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// Null until the first thumbnail read; from then on it holds the default image until a
        /// finished task supplies the real one.
        /// </summary>
        private ImageSource thumbnail;

        /// <summary>
        /// All four read through GetThumbnail and share one cached image.
        /// </summary>
        public ImageSource Thumbnail => GetThumbnail();

        public ImageSource SmallThumbnail => GetThumbnail();

        public ImageSource RealThumbnail => GetThumbnail();

        public ImageSource DefaultThumbnail => ImageProvider.DefaultMusicThumbnail;

        public ImageSource AutoSizeThumbnail => GetThumbnail();

        private ImageSource GetThumbnail()
        {
            if (this.thumbnail == null)
            {
                // Only a read with no cached image schedules a task; the default image is stored
                // right after, so later reads return it without scheduling again. If Create
                // returns null, the default stays for the life of the item.
                var thumbnailTask = TransientThumbnailTask.Create( Uri, MediaKind, 0 );
                if( thumbnailTask != null )
                {
                    thumbnailTask.Completed += new EventHandler<Ellemex.Framework.SmmBasics.TaskCompletedEventArgs>(thumbnailTask_Completed);

                    PowerManagementHelper.SetPowerManagementMode();

                    MediaLibraries.LocalLibrary.TaskScheduler.Add( thumbnailTask );
                }
                this.thumbnail = DefaultThumbnail;
            }

            return this.thumbnail;
        }

        private void thumbnailTask_Completed( object sender, Ellemex.Framework.SmmBasics.TaskCompletedEventArgs e )
        {
            // The using disposes the task whether or not it produced an image.
            using (var task = (TransientThumbnailTask)sender)
            {
                if (task.Thumbnail != null)
                {
                     this.thumbnail = task.Thumbnail;

                     task.Completed -= new EventHandler<Ellemex.Framework.SmmBasics.TaskCompletedEventArgs>(thumbnailTask_Completed);

                     // Raises change events for the four names backed by GetThumbnail so bindings
                     // re-read and get the new image; DefaultThumbnail is left out because it
                     // never changes.
                     ReportPropertiesChanged("Thumbnail", "SmallThumbnail", "RealThumbnail", "AutoSizeThumbnail");
                }
            }
        }


        public bool? IsProtectedContent => null;

        public int Rating => 0;


        private bool isPlaying;
        public bool IsPlaying
        {
            get => isPlaying;

            set
            {
                isPlaying = value;

                ReportPropertiesChanged( "IsPlaying" );
            }
        }


        private bool isActive;
        public bool IsActive
        {
            get => isActive;

            set
            {
                isActive = value;

                ReportPropertiesChanged( "IsActive" );
            }
        }


        #endregion IExternalPlaylistItemViewModel Interface

        /// <summary>
        /// The base does nothing, so the getters return the stored fields as they are; a subclass
        /// can override it to fill them on first read.
        /// </summary>
        protected virtual void LoadProperties()
        {
        }
    }
}
