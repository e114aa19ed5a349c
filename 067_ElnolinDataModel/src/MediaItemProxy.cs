using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;

namespace Elnolin.DataModel
{
    /// <summary>
    /// Wrapper for media library items (see <see cref="IUIMediaItem"/>).
    /// </summary>
    /// <typeparam name="T">
    /// The type of the wrapped media library item. Usually <see cref="IImage"/> or <see cref="IVideo"/>.
    /// </typeparam>
    public abstract class MediaItemProxy<T> : IUIMediaItem, IWeakEventListener
        where T : class, IUIMediaItem
    {
        /// <summary>
        /// Gets the wrapped media item.
        /// </summary>
        /// <value>
        /// The wrapped media item.
        /// </value>
        protected T WrappedItem
        {
            get
            {
                return wrappedItem;
            }
        }

        private readonly T wrappedItem;
        
        /// <summary>
        /// TimeSpan.MinValue marks "no override set"; while it holds, Duration reads through to the
        /// wrapped item. A subclass that stores TimeSpan.MinValue through the setter therefore
        /// clears its override rather than storing that value.
        /// </summary>
        private TimeSpan duration = TimeSpan.MinValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaItemProxy{T}"/> class.
        /// </summary>
        /// <param name="wrappedItem">The wrapped item.</param>
        /// <exception cref="System.ArgumentNullException">wrappedItem</exception>
        protected MediaItemProxy(T wrappedItem)
        {
            if (wrappedItem == null)
            {
                throw new ArgumentNullException("wrappedItem");
            }

            this.wrappedItem = wrappedItem;

            // Only items that implement INotifyPropertyChanged can raise change events, so only
            // they are subscribed to. The weak manager keeps the wrapped item from holding this
            // proxy alive, so a proxy that is never disposed can still be collected.
            if (this.wrappedItem is INotifyPropertyChanged)
            {
                // The subscription is made once per construction. Dispose removes it, so a proxy
                // must be disposed at most once for each time it was built.
                PropertyChangedWeakEventManager<T>.AddListener(this.wrappedItem, this);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaItemProxy{T}"/> class.
        /// </summary>
        /// <param name="other">The other MediaItem (which is copied for the new instance).</param>
        /// <exception cref="ArgumentNullException">The other instance is null.</exception>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        protected MediaItemProxy(MediaItemProxy<T> other) : this(other.WrappedItem)
        {
        }

        #region IUIMediaItem Members

        /// <summary>
        /// Gets the is protected content.
        /// </summary>
        /// <value>The is protected content.</value>
        public bool? IsProtectedContent
        {
            get
            {
                return WrappedItem.IsProtectedContent;
            }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName
        {
            get
            {
                return WrappedItem.DisplayName;
            }
        }

        /// <summary>
        /// Gets the artist.
        /// </summary>
        /// <value>The artist.</value>
        public string Artist
        {
            get
            {
                return WrappedItem.Artist;
            }
        }

        /// <summary>
        /// Gets the album artist.
        /// </summary>
        /// <value>The album artist.</value>
        public string AlbumArtist
        {
            get
            {
                return WrappedItem.AlbumArtist;
            }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get
            {
                return WrappedItem.Title;
            }
        }

        /// <summary>
        /// Gets the album.
        /// </summary>
        /// <value>The album.</value>
        public string Album
        {
            get
            {
                return WrappedItem.Album;
            }
        }

        /// <summary>
        /// Gets the genre.
        /// </summary>
        /// <value>The genre.</value>
        public string Genre
        {
            get
            {
                return WrappedItem.Genre;
            }
        }

        /// <summary>
        /// Gets the duration.
        /// </summary>
        /// <value>The duration.</value>
        public TimeSpan Duration
        {
            get
            {
                // An override set by a subclass wins over the wrapped item's own duration; without
                // this check the proxy could never report a duration that differs from its source.
                if (this.duration != TimeSpan.MinValue)
                {
                    return this.duration;
                }

                return WrappedItem.Duration;
            }

            // Only subclasses may override the duration, and the override stays fixed: later
            // changes to the wrapped item's duration are not seen while it is set.
            protected set
            {
                this.duration = value;
            }
        }

        /// <summary>
        /// Gets the track number.
        /// </summary>
        /// <value>The track number.</value>
        public int TrackNumber
        {
            get
            {
                return WrappedItem.TrackNumber;
            }
        }

        /// <summary>
        /// Gets the production year.
        /// </summary>
        /// <value>The production year.</value>
        public int ProductionYear
        {
            get
            {
                return WrappedItem.ProductionYear;
            }
        }

        /// <summary>
        /// Gets the width.
        /// </summary>
        /// <value>The width.</value>
        public int Width
        {
            get
            {
                return WrappedItem.Width;
            }
        }

        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <value>The height.</value>
        public int Height
        {
            get
            {
                return WrappedItem.Height;
            }
        }

        /// <summary>
        /// Gets the file creation time.
        /// </summary>
        /// <value>The file creation time.</value>
        public DateTime FileCreationTime
        {
            get
            {
                return WrappedItem.FileCreationTime;
            }
        }

        /// <summary>
        /// Gets the file modification time.
        /// </summary>
        /// <value>The file modification time.</value>
        public DateTime FileModificationTime
        {
            get
            {
                return WrappedItem.FileModificationTime;
            }
        }

        /// <summary>
        /// Gets the item creation time.
        /// </summary>
        /// <value>The item creation time.</value>
        public DateTime ItemCreationTime
        {
            get
            {
                return WrappedItem.ItemCreationTime;
            }
        }

        /// <summary>
        /// Gets the item import time.
        /// </summary>
        /// <value>The item import time.</value>
        public DateTime ItemImportTime
        {
            get
            {
                return WrappedItem.ItemImportTime;
            }
        }

        /// <summary>
        /// Gets the thumbnail image which represents the media in UI. 
        /// </summary>
        /// <remarks>
        /// The <see cref="ImageSource"/> is suitable for all use cases of UI. 
        /// It should, however, not be used directly if the UI can provide independent size visualization. 
        /// In this case use <see cref="MediaLibrary.IUIMediaItem.AutoSizeThumbnail"/> which provides quality optimized thumbnails of the correct size. 
        /// </remarks>
        /// <example>
        /// For image items the Thumbnail is a BitmapImage, for video items usually a PNG image of representative quality m (the quality can be configured).
        /// </example>
        /// <value>The thumbnail.</value>
        public ImageSource Thumbnail
        {
            get
            {
                return WrappedItem.Thumbnail;
            }
        }

        /// <summary>
        /// Gets a image source wiht the small thumbnail of this element.
        /// </summary>
        /// <remarks>
        /// The <see cref="ImageSource"/> is suitable for all use cases of UI.
        /// It should, however, not be used directly if the UI can provide independent size visualization.
        /// In this case use <see cref="MediaLibrary.IUIMediaItem.AutoSizeThumbnail"/> which provides quality optimized thumbnails of the correct size.
        /// </remarks>
        /// <example>
        /// For image items the Thumbnail is a JPEG with quality s, for video items usually a PNG image of representative quality m (the quality can be configured).
        /// </example>
        /// <value>The small thumbnail.</value>
        public ImageSource SmallThumbnail
        {
            get
            {
                return WrappedItem.SmallThumbnail;
            }
        }

        /// <summary>
        /// Gets the extracted thumbnail from the source file.
        /// </summary>
        /// <value>The extracted thumbnail.</value>
        public ImageSource RealThumbnail
        {
            get
            {
                return WrappedItem.RealThumbnail;
            }
        }

        /// <summary>
        /// Gets the default thumbnail.
        /// This can either be a thumbnail imported by the user or automatically generated.
        /// </summary>
        /// <value>The default thumbnail.</value>
        /// <remarks>
        /// If the user selected a specific thumbnail it will be returned else an automatic thumbnail will be returned.
        /// </remarks>
        public ImageSource DefaultThumbnail
        {
            get
            {
                return WrappedItem.DefaultThumbnail;
            }
        }

        /// <summary>
        /// Automatically sized thumbnail.
        /// Provides a ImageSource with a quality optimized thumbnail of automatic size for best performance.
        /// </summary>
        /// <value>The autosize thumbnail.</value>
        public ImageSource AutoSizeThumbnail
        {
            get
            {
                return WrappedItem.AutoSizeThumbnail;
            }
        }

        /// <summary>
        /// Gets the file size.
        /// </summary>
        /// <value>The file size.</value>
        public long FileSize
        {
            get
            {
                return WrappedItem.FileSize;
            }
        }

        /// <summary>
        /// Gets the mimetype.
        /// </summary>
        /// <value>The mimetype.</value>
        public string MimeType
        {
            get
            {
                return WrappedItem.MimeType;
            }
        }

        /// <summary>
        /// Gets the name of the event.
        /// </summary>
        /// <value>The name of the event.</value>
        public string EventName
        {
            get
            {
                return WrappedItem.EventName;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is marked.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is marked; otherwise, <c>false</c>.
        /// </value>
        public bool IsMarked
        {
            get
            {
                return WrappedItem.IsMarked;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is in the library.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is in library; otherwise, <c>false</c>.
        /// </value>
        public bool IsInLibrary
        {
            get
            {
                return WrappedItem.IsInLibrary;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the instance is flagged as deleted.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the instance is flagged as deleted; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeleted
        {
            get
            {
                return WrappedItem.IsDeleted;
            }
        }

        /// <summary>
        /// Gets the aspect ratio.
        /// </summary>
        /// <value>The aspect ratio.</value>
        public float AspectRatio
        {
            get
            {
                return WrappedItem.AspectRatio;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is hidden.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is hidden; otherwise, <c>false</c>.
        /// </value>
        public bool IsHidden
        {
            get
            {
                return WrappedItem.IsHidden;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the file has been removed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the file has been removed; otherwise, <c>false</c>.
        /// </value>
        public bool IsFileRemoved
        {
            get
            {
                return WrappedItem.IsFileRemoved;
            }
        }

        /// <summary>
        /// Gets the error state.
        /// </summary>
        /// <value>The error state.</value>
        public ErrorState ErrorState
        {
            get
            {
                return WrappedItem.ErrorState;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the file is offline.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the file is offline; otherwise, <c>false</c>.
        /// </value>
        public bool IsFileOffline
        {
            get
            {
                return WrappedItem.IsFileOffline;
            }
        }

        /// <summary>
        /// Gets the name of the file (e.g. "MyPhoto.Jpg").
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName
        {
            get
            {
                return WrappedItem.FileName;
            }
        }

        /// <summary>
        /// Gets the extension (e.g. ".jpg").
        /// </summary>
        /// <value>The extension.</value>
        public string Extension
        {
            get
            {
                return WrappedItem.Extension;
            }
        }

        /// <summary>
        /// Sets the post processing rotation.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetPostProcessingRotation(int value)
        {
            WrappedItem.SetPostProcessingRotation(value);
        }

        /// <summary>
        /// Sets the is marked state.
        /// </summary>
        /// <param name="value">if set to <c>true</c> the media item is set to marked.</param>
        public void SetIsMarked(bool value)
        {
            WrappedItem.SetIsMarked(value);
        }

        /// <summary>
        /// Sets the hidden status.
        /// </summary>
        /// <param name="value">if set to <c>true</c> the media item is marked as hidden.</param>
        public virtual void SetIsHidden(bool value)
        {
            WrappedItem.SetIsHidden(value);
        }

        /// <summary>
        /// Sets the file has be removed for a file source item
        /// </summary>
        /// <param name="value">The new value (e.g. is file removed?)</param>
        public void SetErrorState(ErrorState value)
        {
            WrappedItem.SetErrorState(value);
        }

        /// <summary>
        /// Sets the state of the source updating.
        /// </summary>
        public virtual void SourceUpdating()
        {
            WrappedItem.SourceUpdating();
        }

        /// <summary>
        /// Sets the state of the source updating.
        /// </summary>
        /// <param name="options">The options.</param>
        public virtual void SourceUpdated(SourceUpdatedOptions options)
        {
            WrappedItem.SourceUpdated(options);
        }

        /// <summary>
        /// Gets the post processing rotation in degrees. The value can be between 0 and 360.
        /// </summary>
        /// <value>The post processing rotation in degrees.</value>
        public int PostProcessingRotation
        {
            get
            {
                return WrappedItem.PostProcessingRotation;
            }
        }

        /// <summary>
        /// Gets the rating. Possible values are 0-5. If the apps sets the value e.g. to 67262 (or -1), the value will be converted to values between 0 and 5.
        /// </summary>
        /// <value>The rating.</value>
        public int Rating
        {
            get
            {
                return WrappedItem.Rating;
            }
        }

        /// <summary>
        /// Gets the geo Longitude. Note that this property is a double. The value -1 means an invalid value.
        /// </summary>
        /// <value>The longitude.</value>
        public double Longitude
        {
            get
            {
                return WrappedItem.Longitude;
            }
        }

        /// <summary>
        /// Gets the geo Latitude. Note that this property is a double. The value -1 means an invalid value.
        /// </summary>
        /// <value>The latitude.</value>
        public double Latitude
        {
            get
            {
                return WrappedItem.Latitude;
            }
        }

        /// <summary>
        /// Gets the copyright.
        /// </summary>
        /// <value>The copyright.</value>
        public string Copyright
        {
            get
            {
                return WrappedItem.Copyright;
            }
        }

        /// <summary>
        /// Gets the creator.
        /// </summary>
        /// <value>The creator.</value>
        public string Creator
        {
            get
            {
                return WrappedItem.Creator;
            }
        }

        /// <summary>
        /// Gets the city.
        /// </summary>
        /// <value>The city.</value>
        public string City
        {
            get
            {
                return WrappedItem.City;
            }
        }

        /// <summary>
        /// Gets the country.
        /// </summary>
        /// <value>The country.</value>
        public string Country
        {
            get
            {
                return WrappedItem.Country;
            }
        }

        /// <summary>
        /// Gets the country iso code.
        /// </summary>
        /// <value>The country iso code.</value>
        public string CountryCode
        {
            get
            {
                return WrappedItem.CountryCode;
            }
        }

        /// <summary>
        /// Gets the comment.
        /// </summary>
        /// <value>The comment.</value>
        public string Comment
        {
            get
            {
                return WrappedItem.Comment;
            }
        }

        #endregion

        #region IMediaItemBase Members

        /// <summary>
        /// Gets the URI.
        /// </summary>
        /// <value>The URI.</value>
        public Uri Uri
        {
            get
            {
                return WrappedItem.Uri;
            }
        }

        /// <summary>
        /// Gets the kind of the media.
        /// </summary>
        /// <value>The kind of the media.</value>
        public MediaKind MediaKind
        {
            get
            {
                return WrappedItem.MediaKind;
            }
        }
        #endregion

        #region IMediaItem Members

        /// <summary>
        /// Gets the disk number.
        /// </summary>
        /// <value>The disk number.</value>
        public int DiskNumber
        {
            get
            {
                return WrappedItem.DiskNumber;
            }
        }

        /// <summary>
        /// Gets the object id.
        /// </summary>
        /// <value>The object id.</value>
        public MediaObjectId ObjectId
        {
            get
            {
                // Reads the field directly; it is the same object that WrappedItem returns.
                return wrappedItem.ObjectId;
            }
        }

        /// <summary>
        /// Gets the media kind string.
        /// </summary>
        /// <value>The media kind string.</value>
        public string MediaKindString
        {
            get
            {
                // The text is the enum member's name, so renaming a MediaKind member changes this
                // string.
                return WrappedItem.MediaKind.ToString();
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reports changes of properties to the user of the <see cref="MediaItemProxy{T}"/>.
        /// </summary>
        /// <param name="propertyNames">The names of the changed properties.</param>
        protected void ReportPropertyChanged(params string[] propertyNames)
        {
            // The null check on the names runs only when there are subscribers, so a null array
            // passes silently when nobody listens and throws otherwise.
            if (PropertyChanged != null)
            {
                if (propertyNames == null)
                {
                    throw new ArgumentNullException("propertyNames");
                }

                // One event per name, in the order given; an empty array raises nothing.
                foreach (string s in propertyNames)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(s));
                }
            }
        }

        /// <summary>
        /// Re-raises a change from the wrapped item with this proxy as the sender, so bindings that
        /// listen to the proxy see the same property names as the source.
        /// </summary>
        private void ReportPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // With no subscribers the event is dropped, not queued; a handler attached later does
            // not see earlier changes.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // There is no finalizer in this class; suppressing finalization only matters if a
            // subclass adds one.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the weak subscription made in the constructor, so the proxy stops
                // forwarding the wrapped item's changes. Subclasses that override this must call
                // the base method, or the subscription stays until the proxy is collected.
                PropertyChangedWeakEventManager<T>.RemoveListener(wrappedItem, this);
            }
        }

        #endregion

        #region IWeakEventListener Members

        /// <summary>
        /// Receives the weak event.
        /// </summary>
        /// <param name="managerType">Type of the manager.</param>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.WeakEventManager"/> instance containing the event data.</param>
        /// <returns>Returns true if this instance receives the weak event.</returns>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Only the property-changed manager for T is handled. Returning false for any other
            // manager tells WPF the event was not handled.
            if (managerType == typeof(PropertyChangedWeakEventManager<T>))
            {
                // The cast holds because this manager only delivers PropertyChangedEventArgs.
                ReportPropertyChanged(sender, (PropertyChangedEventArgs)e);
                return true;
            }

            return false;
        }

        #endregion
    }
}
