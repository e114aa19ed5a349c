/*
 * Wraps one cloud file entry as a list item, exposing its title, tags, size, MIME type and
 * download address through the item base, and deriving a media kind from the MIME type. Thumbnails
 * are fetched on demand. When an item container starts rendering, a download is queued with the
 * thumbnail manager, and the result is cached and announced for every thumbnail property. When
 * rendering stops, the pending download is cancelled. A file without a thumbnail shows a default
 * image for its kind. IsPlaying and IsActive are playback flags that notify only on change.
 */
using Ellemex.Framework;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Helper.BackItUp;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ellemex.MediaLibrary;

namespace Elnolin.Sdk.ViewModels
{
    public class CloudFileViewModel : CloudItemViewModel, IPlaylistExtension
    {
        private Elnolin.Sdk.Helper.BackItUp.File file;
        /// <summary>
        /// Holds the downloaded image and stays null until the callback in StartGetThumbnail sets
        /// it.
        /// </summary>
        private System.Windows.Media.ImageSource thumbnail;
        private bool isPlaying;
        private bool isActive;

        public Elnolin.Sdk.Helper.BackItUp.File File
        {
            get { return this.file; }
        }

        public CloudFileViewModel(Elnolin.Sdk.Helper.BackItUp.File file)
          : base(file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof (file));
            this.file = file;
        }

        public override string Title
        {
            get
            {
                return this.file.Title;
            }
        }

        public override int TrackNumber
        {
            get
            {
                return this.file.TrackNumber;
            }
        }

        public string FormattedTrackNumber
        {
            get
            {
                // Zero or negative means no track number and shows as blank; a track number of 7
                // becomes "7" in the current culture.
                if (this.file.TrackNumber <= 0)
                    return string.Empty;
                return this.file.TrackNumber.ToString((IFormatProvider) System.Globalization.CultureInfo.CurrentCulture);
            }
        }

        public override MediaKind MediaKind
        {
            get
            {
                // Only the leading word of the MIME type counts, compared case-insensitively. For
                // example, "audio/mpeg" gives Music, "IMAGE/png" gives Image, and
                // "application/pdf" or a missing type gives None.
                if (this.file != null && this.file.MimeType != null && this.file.MimeType.StartsWith("image", StringComparison.OrdinalIgnoreCase))
                    return MediaKind.Image;
                if (this.file != null && this.file.MimeType != null && this.file.MimeType.StartsWith("video", StringComparison.OrdinalIgnoreCase))
                    return MediaKind.Video;
                if (this.file != null && this.file.MimeType != null && this.file.MimeType.StartsWith("audio", StringComparison.OrdinalIgnoreCase))
                    return MediaKind.Music;
                return MediaKind.None;
            }
        }

        public override string MimeType
        {
            get
            {
                return this.file.MimeType;
            }
        }

        public override long FileSize
        {
            get
            {
                return this.file.Size;
            }
        }

        public override string Album
        {
            get
            {
                return this.file.Album;
            }
        }

        public override string AlbumArtist
        {
            get
            {
                // The album artist is read from the file's artist tag, so this and Artist return
                // the same value.
                return this.file.Artist;
            }
        }

        public override string Artist
        {
            get
            {
                return this.file.Artist;
            }
        }

        public override string Genre
        {
            get
            {
                return this.file.Genre;
            }
        }

        public override Uri Uri
        {
            get
            {
                // Without a download address a fixed placeholder URI is returned, so this property
                // never returns null.
                if (!(this.file.Download != null))
                    return new Uri("http://file");
                return this.file.Download;
            }
        }

        public Ellemex.Framework.MediaLibrary.ThumbnailState ThumbnailState
        {
            get
            {
                // Only whether the file references a thumbnail is checked, not whether the image
                // has been downloaded yet.
                if (this.file.Thumbnail != null)
                    return Ellemex.Framework.MediaLibrary.ThumbnailState.EncryptedLocalThumbnail;
                return Ellemex.Framework.MediaLibrary.ThumbnailState.MetadataNotFound;
            }
        }

        public override ImageSource Thumbnail
        {
            get
            {
                // A file with no thumbnail shows the default for its kind. A file that has one
                // returns the cached download, which is null until the download completes.
                if (this.file.Thumbnail == null)
                    return this.DefaultThumbnail;
                return this.thumbnail;
            }
        }

        public override ImageSource DefaultThumbnail
        {
            get
            {
                // Music, video and image files each get their own default picture; any other kind
                // falls back to the base class default.
                if (this.MediaKind == MediaKind.Music)
                    return (ImageSource)ImageProvider.DefaultMusicThumbnail;
                if (this.MediaKind == MediaKind.Video)
                    return (ImageSource)ImageProvider.DefaultVideoThumbnail;
                if (this.MediaKind == MediaKind.Image)
                    return (ImageSource)ImageProvider.DefaultPhotoThumbnail;
                return base.DefaultThumbnail;
            }
        }

        /// <summary>
        /// Thumbnail fetching follows the container's rendering: it starts here and is cancelled in
        /// RenderingStopped.
        /// </summary>
        public override void RenderingStarted(FrameworkElement itemContainer)
        {
            this.StartGetThumbnail();
        }

        public override void RenderingStopped(FrameworkElement itemContainer)
        {
            this.StopGetThumbnail();
        }

        public string FormatFileSize
        {
            get
            {
                return FormatValueHelper.FormatFileSize(this.FileSize);
            }
        }

        private void StartGetThumbnail()
        {
            // A download is queued only while no image is cached and only when the file has a
            // thumbnail to fetch. After a success, later renderings reuse the cached image.
            if (this.thumbnail == null && this.file.Thumbnail != null)
                CallManager.Instance.ThumbnailManager.DownloadThumbnail(this.file, image =>
                {
                  this.thumbnail = image;
                  // All four thumbnail properties are announced together so each binding rereads
                  // them after the image is stored. Thumbnail changes from null to the downloaded
                  // image at this point.
                  this.ReportPropertiesChanged(new string[4]
                  {
                    nameof (Thumbnail),
                    nameof (SmallThumbnail),
                    nameof (RealThumbnail),
                    nameof (AutoSizeThumbnail)
                  });
                });
        }

        public void StopGetThumbnail()
        {
            // Files without a thumbnail never queue a download, so there is nothing to cancel.
            // EnumEntries also calls this when a level listing is stopped.
            if (!(this.file.Thumbnail != null))
                return;
            CallManager.Instance.ThumbnailManager.CancelDownload(this.file);
        }

        public bool IsPlaying
        {
            get
            {
                return this.isPlaying;
            }
            set
            {
                // Change notifications are raised only when the value actually changes.
                if (this.isPlaying == value)
                    return;
                this.isPlaying = value;
                this.ReportPropertiesChanged(new string[1]
                {
                    nameof (IsPlaying)
                });
            }
        }

        public bool IsActive
        {
            get
            {
                return this.isActive;
            }
            set
            {
                if (this.isActive == value)
                    return;
                this.isActive = value;
                this.ReportPropertiesChanged(new string[1]
                {
                    nameof (IsActive)
                });
            }
        }
    }
}
