/*
 * Presents a file, or a copy of another item, through IUIMediaItem, with fixed data and a few
 * states that can change. One constructor builds the item from a path, filling in name, extension
 * and kind, and optionally the file's size and times. Another copies every field from an existing
 * item and takes a separate thumbnail. After construction only the error state, the hidden and
 * marked flags, the rotation and the thumbnail change, each through a method that raises
 * PropertyChanged, since their properties have no public setter.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Media;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;

using MediaObjectId = Ellemex.Framework.SmmContracts.MediaObjectId;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// A media item that is not (or not only) in the library: a file on disk, seen through its path,
    /// or a copy of another item with its own thumbnail. Its kind follows the file's extension.
    /// </summary>
    public class GenericMediaItem : IUIMediaItem
    {
        private ImageSource thumbnail;
        private ErrorState errorState;
        private bool isHidden;
        private bool isMarked;
        private int postProcessingRotation;

        /// <summary>
        /// An item for the file at the URI, with the file's size and times.
        /// </summary>
        public GenericMediaItem(Uri file)
            : this(file == null ? null : file.LocalPath, true)
        {
        }

        /// <summary>
        /// An item for the file at the path. With readFileInfo, the size and times are read from
        /// the file where it exists.
        /// </summary>
        public GenericMediaItem(string filePath, bool readFileInfo)
        {
            // A null path throws here, including one that came from a null URI through the Uri
            // constructor, which always passes readFileInfo as true.
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            // GetFullPath resolves a relative path against the current directory, so clip.mp4
            // becomes a file URI under the working folder.
            Uri = new Uri(Path.GetFullPath(filePath));
            // For C:\pics\Beach.JPG, FileName is Beach and Extension is .JPG, with the dot and the
            // case kept.
            FileName = Path.GetFileNameWithoutExtension(filePath);
            Extension = Path.GetExtension(filePath);
            MediaKind = Ellemex.Framework.SmmBasics.FileExtensions.GuessMediaKindByExtension(filePath);
            // Both coordinates start at double.MinValue rather than the default 0.
            Latitude = double.MinValue;
            Longitude = double.MinValue;

            if (readFileInfo)
            {
                var info = new FileInfo(filePath);
                // If the file is missing, FileSize stays 0 and the times stay at
                // default(DateTime); if it exists, ItemCreationTime also takes the file's creation
                // time.
                if (info.Exists)
                {
                    FileSize = info.Length;
                    FileCreationTime = info.CreationTime;
                    FileModificationTime = info.LastWriteTime;
                    ItemCreationTime = info.CreationTime;
                }
            }
        }

        /// <summary>
        /// Keeps the item's own Thumbnail. If item is a GenericMediaItem without a thumbnail, that
        /// value is already its default, so the copy stores the default as its own and its
        /// RealThumbnail is not null. A null item throws in the constructor below.
        /// </summary>
        public GenericMediaItem(IUIMediaItem item)
            : this(item, item == null ? null : item.Thumbnail)
        {
        }

        /// <summary>
        /// A copy of the item's data, shown with the given thumbnail.
        /// </summary>
        public GenericMediaItem(IUIMediaItem item, ImageSource thumbnail)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // This may be null, in which case Thumbnail falls back to DefaultThumbnail.
            this.thumbnail = thumbnail;
            Uri = item.Uri;
            MediaKind = item.MediaKind;
            Album = item.Album;
            AlbumArtist = item.AlbumArtist;
            Artist = item.Artist;
            AspectRatio = item.AspectRatio;
            City = item.City;
            Comment = item.Comment;
            Copyright = item.Copyright;
            Country = item.Country;
            CountryCode = item.CountryCode;
            Creator = item.Creator;
            DiskNumber = item.DiskNumber;
            Duration = item.Duration;
            // The four states that have set methods are copied into their backing fields, since
            // their properties have no setter.
            errorState = item.ErrorState;
            EventName = item.EventName;
            Extension = item.Extension;
            FileCreationTime = item.FileCreationTime;
            FileModificationTime = item.FileModificationTime;
            FileName = item.FileName;
            FileSize = item.FileSize;
            Genre = item.Genre;
            Height = item.Height;
            IsDeleted = item.IsDeleted;
            IsFileOffline = item.IsFileOffline;
            IsFileRemoved = item.IsFileRemoved;
            isHidden = item.IsHidden;
            IsInLibrary = item.IsInLibrary;
            isMarked = item.IsMarked;
            ItemCreationTime = item.ItemCreationTime;
            ItemImportTime = item.ItemImportTime;
            Latitude = item.Latitude;
            Longitude = item.Longitude;
            MimeType = item.MimeType;
            postProcessingRotation = item.PostProcessingRotation;
            ProductionYear = item.ProductionYear;
            Rating = item.Rating;
            Title = item.Title;
            TrackNumber = item.TrackNumber;
            Width = item.Width;
            ObjectId = item.ObjectId;
            IsProtectedContent = item.IsProtectedContent;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The setters are protected, so outside code cannot change these values but derived
        /// classes can.
        /// </summary>
        public MediaKind MediaKind { get; protected set; }

        public Uri Uri { get; protected set; }

        public string Album { get; protected set; }

        public string AlbumArtist { get; protected set; }

        public string Artist { get; protected set; }

        public float AspectRatio { get; protected set; }

        public string City { get; protected set; }

        public string Comment { get; protected set; }

        public string Copyright { get; protected set; }

        public string Country { get; protected set; }

        public string CountryCode { get; protected set; }

        public string Creator { get; protected set; }

        public int DiskNumber { get; protected set; }

        /// <summary>
        /// The title, or the file name where there is none.
        /// </summary>
        public string DisplayName
        {
            // An empty Title counts as none: a Title of "" with FileName Beach shows Beach.
            get { return string.IsNullOrEmpty(Title) ? FileName : Title; }
        }

        public TimeSpan Duration { get; protected set; }

        public ErrorState ErrorState
        {
            get { return errorState; }
        }

        public string EventName { get; protected set; }

        public string Extension { get; protected set; }

        public DateTime FileCreationTime { get; protected set; }

        public DateTime FileModificationTime { get; protected set; }

        public string FileName { get; protected set; }

        public long FileSize { get; protected set; }

        public string Genre { get; protected set; }

        public int Height { get; protected set; }

        public bool IsDeleted { get; protected set; }

        public bool IsFileOffline { get; protected set; }

        public bool IsFileRemoved { get; protected set; }

        public bool IsHidden
        {
            get { return isHidden; }
        }

        public bool IsInLibrary { get; protected set; }

        public bool IsMarked
        {
            get { return isMarked; }
        }

        public DateTime ItemCreationTime { get; protected set; }

        /// <summary>
        /// ItemImportTime is virtual, and the path constructor never sets it, so there it stays at
        /// its default.
        /// </summary>
        public virtual DateTime ItemImportTime { get; protected set; }

        public double Latitude { get; protected set; }

        public double Longitude { get; protected set; }

        public string MimeType { get; protected set; }

        public int PostProcessingRotation
        {
            get { return postProcessingRotation; }
        }

        public int ProductionYear { get; protected set; }

        public int Rating { get; protected set; }

        public string Title { get; protected set; }

        public int TrackNumber { get; protected set; }

        public int Width { get; protected set; }

        public MediaObjectId ObjectId { get; protected set; }

        public bool? IsProtectedContent { get; protected set; }

        /// <summary>
        /// The thumbnail given to the item, or the default one of its kind.
        /// </summary>
        public ImageSource Thumbnail
        {
            // SmallThumbnail and AutoSizeThumbnail return this same value; only RealThumbnail
            // shows whether a thumbnail was given.
            get { return thumbnail ?? DefaultThumbnail; }
        }

        public ImageSource SmallThumbnail
        {
            get { return Thumbnail; }
        }

        public ImageSource RealThumbnail
        {
            get { return thumbnail; }
        }

        public virtual ImageSource DefaultThumbnail
        {
            get
            {
                // A kind other than image, audio or video gets the general default thumbnail;
                // derived classes may override this choice.
                switch (MediaKind)
                {
                    case MediaKind.Image:
                        return ImageProvider.DefaultPhotoThumbnail;
                    case MediaKind.Audio:
                        return ImageProvider.DefaultAudioThumbnail;
                    case MediaKind.Video:
                        return ImageProvider.DefaultVideoThumbnail;
                    default:
                        return ImageProvider.DefaultThumbnail;
                }
            }
        }

        public ImageSource AutoSizeThumbnail
        {
            get { return Thumbnail; }
        }

        public void SetErrorState(ErrorState value)
        {
            // Each set method assigns before raising, so handlers that read the property see the
            // new value; the event fires even when the value is unchanged.
            errorState = value;
            OnPropertyChanged("ErrorState");
        }

        public void SetIsHidden(bool value)
        {
            isHidden = value;
            OnPropertyChanged("IsHidden");
        }

        public void SetIsMarked(bool value)
        {
            isMarked = value;
            OnPropertyChanged("IsMarked");
        }

        public void SetPostProcessingRotation(int value)
        {
            postProcessingRotation = value;
            OnPropertyChanged("PostProcessingRotation");
        }

        /// <summary>
        /// Nothing needs preparing here before an update.
        /// </summary>
        public void SourceUpdating()
        {
        }

        /// <summary>
        /// The file has changed: the thumbnail given to the item no longer shows it.
        /// </summary>
        public void SourceUpdated(SourceUpdatedOptions options)
        {
            // Dropping the given thumbnail makes Thumbnail fall back to the default for the item's
            // kind; options are not looked at.
            thumbnail = null;
            OnPropertyChanged("Thumbnail");
        }

        public override string ToString()
        {
            // Items printed as text, for example in lists, show the same text as DisplayName.
            return DisplayName;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot leave it null.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
