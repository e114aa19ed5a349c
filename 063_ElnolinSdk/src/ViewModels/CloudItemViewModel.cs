/*
 * Presents a cloud storage `Entry` as a media item so it can be shown in the same UI lists as
 * library media. The id, name-derived values and dates come from the wrapped entry. Most other
 * metadata returns fixed empty, zero or false values, and many of those members are virtual so
 * derived item types can supply real data. Setters for library state throw
 * `NotSupportedException`, except `SetErrorState`, which is ignored. Two items are equal when
 * their ids match, and the hash code is derived from that same id.
 */
namespace Elnolin.Sdk.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.Library;
    using Ellemex.MediaLibrary;
    using Ellemex.Utility;

    using Elnolin.Helper;
    using Elnolin.Sdk.Helper.BackItUp;

    using MediaKind = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind;
    using MediaObjectId = Ellemex.Framework.SmmContracts.MediaObjectId;

    public class CloudItemViewModel : IUIMediaItem, ICloudItem, IVirtualizingAware
    {
        private Entry entry = null;
        private bool isFileDownloaded = false;

        /// <summary>
        /// The entry is required because almost every property reads from it; passing null throws
        /// immediately.
        /// </summary>
        public CloudItemViewModel(Entry entry)
        {
            if (entry == null)
            {
                throw new ArgumentNullException("entry");
            }

            this.entry = entry;
        }


        /// Gets the id of this cloud item.
        public string Id
        {
            get { return this.entry.Id; }
        }

        /// Gets if this item is a directory.
        public virtual bool IsDirectory
        {
            get { return false; }
        }

        public Entry Entry
        {
            get { return this.entry; }
        }


        #region IMediaItem Members

        /// <summary>
        /// A null array matches every kind. Calling with no arguments gives an empty array and
        /// returns false. With the base `MediaKind` of `None`, the item matches only when `None` is
        /// requested.
        /// </summary>
        public virtual bool IsDesireMediaKind(params MediaKind[] mediaKinds)
        {
            return mediaKinds == null || mediaKinds.Contains(this.MediaKind);
        }

		/// <summary>
		/// The change notification is raised only when the value actually changes.
		/// </summary>
		public bool IsFileDownloaded
		{
			get
			{
				return isFileDownloaded;
			}
			set
			{
				if(isFileDownloaded != value)
				{
					isFileDownloaded = value;

					this.ReportPropertiesChanged("IsFileDownloaded");
				}
			}
		}


        #endregion

        #region IMediaItemBase Members

        public virtual string Album
        {
            get { return string.Empty; }
        }

        public virtual string AlbumArtist
        {
            get { return string.Empty; }
        }

        public virtual string Artist
        {
            get { return string.Empty; }
        }

        public virtual float AspectRatio
        {
            get { return 0; }
        }

        public int DiskNumber
        {
            get { return 0; }
        }

        /// <summary>
        /// `Title` returns the full entry name by default, so "photo.jpg" displays as "photo.jpg".
        /// If a derived type returns an empty `Title`, this falls back to the name without its
        /// extension, "photo".
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(this.Title))
                {
                    return this.Title;
                }

                return Path.GetFileNameWithoutExtension(this.entry.Name);
            }
        }

        public TimeSpan Duration
        {
            get { return TimeSpan.Zero; }
        }

        public ErrorState ErrorState
        {
            get { return ErrorState.None; }
        }

        public string EventName
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Includes the leading dot, for example ".jpg", and is empty when the name has no
        /// extension.
        /// </summary>
        public virtual string Extension
        {
            get
            {
                return Path.GetExtension(this.entry.Name);
            }
        }

        public DateTime FileCreationTime
        {
            get { return this.entry.Creation; }
        }

        public DateTime FileModificationTime
        {
            get { return this.entry.Modification; }
        }

        /// <summary>
        /// Unlike `DisplayName`, this always drops the extension: "photo.jpg" gives "photo".
        /// </summary>
        public string FileName
        {
            get
            {
                return Path.GetFileNameWithoutExtension(this.entry.Name);
            }
        }

        public virtual long FileSize
        {
            get { return 0; }
        }

        public virtual string Genre
        {
            get { return string.Empty; }
        }

        public virtual int Height
        {
            get { return 0; }
        }

        public bool IsDeleted
        {
            get { return false; }
        }

        public bool IsFileOffline
        {
            get { return false; }
        }

        public bool IsFileRemoved
        {
            get { return false; }
        }

        public bool IsHidden
        {
            get { return false; }
        }

        public bool IsInLibrary
        {
            get { return false; }
        }

        public bool IsMarked
        {
            get { return false; }
        }

        /// <summary>
        /// Both the item creation time and the import time report the entry's creation time.
        /// </summary>
        public DateTime ItemCreationTime
        {
            get { return this.entry.Creation; }
        }

        public DateTime ItemImportTime
        {
            get { return this.entry.Creation; }
        }

        public double Latitude
        {
            get { return double.MinValue; }
        }

        public double Longitude
        {
            get { return double.MinValue; }
        }

        public string Copyright
        {
            get { return string.Empty; }
        }

        public string Creator
        {
            get { return string.Empty; }
        }

        public string City
        {
            get { return string.Empty; }
        }

        public string Country
        {
            get { return string.Empty; }
        }

        public string CountryCode
        {
            get { return string.Empty; }
        }

        public string Comment
        {
            get { return string.Empty; }
        }

        public virtual string MimeType
        {
            get { return string.Empty; }
        }

        public Ellemex.Framework.SmmContracts.MediaObjectId ObjectId
        {
            get { return null; }
        }

        public int PostProcessingRotation
        {
            get { return 0; }
        }

        public virtual int ProductionYear
        {
            get { return 0; }
        }

        public int Rating
        {
            get { return 0; }
        }

        /// <summary>
        /// Ignored on purpose, while the other setters below throw, so callers can set an error
        /// state without handling an exception.
        /// </summary>
        public void SetErrorState(Ellemex.Framework.SmmContracts.MediaLibrary.ErrorState value)
        {
            // intensional no-impl
        }


        /// <summary>
        /// This and the following update methods throw, so callers must not invoke them on cloud
        /// items.
        /// </summary>
        public void SetIsHidden(bool value)
        {
            throw new NotSupportedException();
        }

        public void SetIsMarked(bool value)
        {
            throw new NotSupportedException();
        }

        public void SetPostProcessingRotation(int value)
        {
            throw new NotSupportedException();
        }

        public void SourceUpdated(Ellemex.Framework.SmmContracts.MediaLibrary.SourceUpdatedOptions options)
        {
            throw new NotSupportedException();
        }

        public void SourceUpdating()
        {
            throw new NotSupportedException();
        }

        public virtual string Title
        {
            get { return this.entry.Name; }
        }

        public virtual int TrackNumber
        {
            get { return 0; }
        }

        public virtual int Width
        {
            get { return 0; }
        }

        #endregion

        #region IMediaItemBase Members

        /// The media kind of the object.
        public virtual MediaKind MediaKind
        {
            get { return Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.None; }
        }

        /// The local path of the file.
        public virtual Uri Uri
        {
            // Every item returns this same fixed URI; it does not point to the entry's data.
            get { return new Uri("http://folder"); }
        }

        /// Gets the associated thumbnail.
        /// This is not the real thumbnail, because it will cause to transfer the whole cloud item to load the thumbnail.
        public virtual System.Windows.Media.ImageSource Thumbnail
        {
            get { return null; }
        }

        /// <summary>
        /// `SmallThumbnail`, `RealThumbnail` and `AutoSizeThumbnail` all delegate to `Thumbnail`,
        /// so overriding that one property changes all three. In this base class they are all null.
        /// </summary>
        public ImageSource SmallThumbnail
        {
            get
            {
                return this.Thumbnail;
            }
        }

        public ImageSource RealThumbnail
        {
            get
            {
                return this.Thumbnail;
            }
        }

        public virtual ImageSource DefaultThumbnail
        {
            get
            {
                return ImageProvider.DefaultThumbnail;
            }
        }

        public ImageSource AutoSizeThumbnail
        {
            get
            {
                return this.Thumbnail;
            }
        }

        public bool? IsProtectedContent
        {
            get { return false; }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Throws on a null array. The handler is read once into a local, and one event is raised
        /// for each name in the order given.
        /// </summary>
        protected void ReportPropertiesChanged(params string[] properties)
        {
            if (properties == null)
            {
                throw new ArgumentNullException("properties");
            }

            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                foreach (string property in properties)
                {
                    handler(this, new PropertyChangedEventArgs(property));
                }
            }
        }
        #endregion

        /// <summary>
        /// Equality depends only on `Id`, so items of different derived types that share an id
        /// compare as equal. `GetHashCode` uses the same id to stay consistent with this.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as CloudItemViewModel);
        }
        public bool Equals(CloudItemViewModel other)
        {
            if (other == null)
            {
                return false;
            }

            return this.Id == other.Id;
        }

        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        /// <summary>
        /// Returns the display name, so lists that fall back to `ToString` show the same text as
        /// `DisplayName`.
        /// </summary>
        public override string ToString()
        {
            return this.DisplayName;
        }

        /// <summary>
        /// Empty virtual hooks for virtualized lists; derived types may override them to start or
        /// stop work when a container is shown or recycled.
        /// </summary>
        public virtual void RenderingStarted(FrameworkElement itemContainer)
        {
        }
        public virtual void RenderingStopped(FrameworkElement itemContainer)
        {
        }
    }
}
