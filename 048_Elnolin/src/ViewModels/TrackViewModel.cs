/*
 * Holds the alternative sets of metadata for one track and tracks which set is selected.
 * MatchItemViewModel is the shared record whose properties raise change notifications.
 * OriginalItemViewModel mirrors a library item, GracenoteItemViewModel is filled once from an
 * NDisc, and CustomItemViewModel is the user-edited copy. TrackViewModel keeps these entries in an
 * observable list keyed by MatchType, exposes the list as a collection view, and forwards its own
 * metadata properties to whichever entry is current, so an edit to a non-custom entry first copies
 * it into the custom entry and switches to that entry. MatchTypeConverter turns each key into the
 * label shown for it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GracenoteLib;
using ImageProcessLib;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.Toolkit;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Helper;
using Elnolin.Resources;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Base record for one candidate metadata set. Each notifying property raises its change event
    /// only when the new value differs. The record also owns an optional art stream, which disposal
    /// closes.
    /// </summary>
    public class MatchItemViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Destructor.
        /// </summary>
        ~MatchItemViewModel()
        {
            // The finalizer path runs the same cleanup as Dispose, passing false.
            Dispose(false);
        }
        #region Change notification events
        private int trackId;
        private string album;
        private string artist;
        private string title;
        private string genre;
        private ImageSource albumArt;
        #endregion

        #region Properties
        /// <summary>
        /// ProductId and ExtendedData are plain values with no change notification. They are filled
        /// from the disc track and carried along by CustomItemViewModel.Update.
        /// </summary>
        public string ProductId
        {
            get; set;
        }

        public string ExtendedData
        {
            get; set;
        }

        public virtual int TrackId
        {
            get
            {
                return trackId;
            }
            set
            {
                if (trackId != value)
                {
                    trackId = value;
                    ReportPropertyChanged("TrackId");
                }
            }
        }

        public virtual string Album
        {
            get
            {
                return album;
            }
            set
            {
                if (album != value)
                {
                    album = value;
                    ReportPropertyChanged("Album");
                }
            }
        }

        public virtual string Artist
        {
            get
            {
                return artist;
            }
            set
            {
                if (artist != value)
                {
                    artist = value;
                    ReportPropertyChanged("Artist");
                }
            }
        }

        public virtual string Title
        {
            get
            {
                return title;
            }
            set
            {
                if (title != value)
                {
                    title = value;
                    ReportPropertyChanged("Title");
                }
            }
        }

        public virtual string Genre
        {
            get
            {
                return genre;
            }
            set
            {
                if (genre != value)
                {
                    genre = value;
                    ReportPropertyChanged("Genre");
                }
            }
        }

        public virtual ImageSource AlbumArt
        {
            get
            {
                return albumArt;
            }
            set
            {
                if (albumArt != value)
                {
                    albumArt = value;
                    ReportPropertyChanged("AlbumArt");
                }
            }
        }

        /// <summary>
        /// Raw album art bytes. A subclass may derive AlbumArt from this stream, and Dispose closes
        /// it.
        /// </summary>
        public virtual System.IO.Stream AlbumArtStream
        {
            get; set;
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Clears the image, then closes and drops the stream. The disposing flag is not read here,
        /// so the same steps also run from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            AlbumArt = null;
            if (AlbumArtStream != null)
            {
                AlbumArtStream.Close();
                AlbumArtStream = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Cleanup has already run at this point, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    /// <summary>
    /// View model provides data and notifications for Original track metadata.
    /// </summary>
    public sealed class OriginalItemViewModel : MatchItemViewModel
    {
        /// <summary>
        /// Metadata is copied only when the media item is a LibraryItemViewModel. For any other
        /// kind of item, only MediaItem and FileUri are set and every metadata field stays empty.
        /// </summary>
        public OriginalItemViewModel(IUIMediaItem mediaItem)
        {
            if (mediaItem == null)
            {
                throw new ArgumentNullException("mediaItem");
            }

            MediaItem = mediaItem;

            FileUri = mediaItem.Uri;

            // update metadata
            var libraryItem = mediaItem as LibraryItemViewModel;
            if (libraryItem != null)
            {
                // An empty property name means copy every field at once.
                UpdateOriginalValue(string.Empty, libraryItem);
                // Keeps this entry in step with later edits to the library item. Dispose removes
                // the handler.
                libraryItem.PropertyChanged += libraryItem_PropertyChanged;
            }
        }

        public IUIMediaItem MediaItem
        {
            get;
            private set;
        }

        public Uri FileUri
        {
            get;
            private set;
        }

        void libraryItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events with a null or empty property name are ignored here, so a bulk refresh on the
            // library item is not mirrored.
            if ((e != null) && e.PropertyName.IsNullOrEmpty() == false)
            {
                UpdateOriginalValue(e.PropertyName, (LibraryItemViewModel)sender);
            }
        }

        /// <summary>
        /// Copies one field, chosen by property name, from the library item. Names other than the
        /// six handled ones change nothing. For example, a "Genre" event copies only Genre.
        /// </summary>
        void UpdateOriginalValue(string property, LibraryItemViewModel libraryItem)
        {
            // if property is null or empty, need to update all properties
            if (string.IsNullOrEmpty(property))
            {
                TrackId = libraryItem.TrackNumber;
                Title = libraryItem.DisplayName;
                Album = libraryItem.Album;
                Artist = libraryItem.Artist;
                Genre = libraryItem.Genre;
                // The shared default thumbnail is a placeholder rather than real art, so it leaves
                // AlbumArt as it was, which is null on first load.
                if (libraryItem.SmallThumbnail != ImageProvider.DefaultMusicThumbnail)
                {
                    AlbumArt = libraryItem.SmallThumbnail;
                }
            }
                
            else
            {
                switch (property)
                {
                    case "TrackNumber":
                        TrackId = libraryItem.TrackNumber;
                        break;
                    case "DisplayName":
                        Title = libraryItem.DisplayName;
                        break;
                    case "Album":
                        Album = libraryItem.Album;
                        break;
                    case "Artist":
                        Artist = libraryItem.Artist;
                        break;
                    case "Genre":
                        Genre = libraryItem.Genre;
                        break;
                    case "SmallThumbnail":
                        if (libraryItem.SmallThumbnail != ImageProvider.DefaultMusicThumbnail)
                        {
                            AlbumArt = libraryItem.SmallThumbnail;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Unsubscribes so the library item no longer reaches this entry through the handler.
            LibraryItemViewModel libraryItem = MediaItem as LibraryItemViewModel;
            if (libraryItem != null)
            {
                libraryItem.PropertyChanged -= libraryItem_PropertyChanged;
            }
        }
    }
    
    /// <summary>
    /// View model provides data and notifications for Gracenote track metadata.
    /// </summary>
    public sealed class GracenoteItemViewModel : MatchItemViewModel
    {
        /// <summary>
        /// Fills the entry once from the disc's matched track. If the disc has no tracks, or the
        /// chosen element is not an NTrack, every field stays unset.
        /// </summary>
        public GracenoteItemViewModel(NDisc disc)
        {
            if (disc == null)
            {
                throw new ArgumentNullException("disc");
            }

            // update metadata
            NListUnknown disc_tracks = disc.Tracks;
            if ((disc_tracks != null) && (disc_tracks.Count > 0))
            {
                // MatchedTrack is read as 1-based. A value from 2 to Count selects index
                // MatchedTrack - 1, and any other value falls back to index 0. For example,
                // MatchedTrack 3 with 5 tracks reads index 2, while MatchedTrack 0 or 7 reads
                // index 0.
                NTrack track = (disc_tracks[(disc.MatchedTrack > 1) && (disc.MatchedTrack <= disc_tracks.Count) ? (disc.MatchedTrack - 1) : 0]) as NTrack;
                if (track != null)
                {
                    ProductId = track.ProductID;
                    ExtendedData = track.ExtendedData;
                    TrackId = track.TrackNumber;
                    Album = disc.Album;
                    Artist = track.Artist;
                    // Track-level values win; the disc artist fills in only when the track has
                    // none.
                    if (Artist.IsNullOrEmpty())
                    {
                        Artist = disc.Artist;
                    }
                    Title = track.Title;
                    // Only the first genre in the list is kept, taken from the track if it has one
                    // and otherwise from the disc. If both lists are empty or null, Genre stays
                    // null.
                    if (track.Genre != null && track.Genre.Count > 0)
                    {
                        Genre = track.Genre[0];
                    }
                    else if (disc.Genre != null && disc.Genre.Count > 0)
                    {
                        Genre = disc.Genre[0];
                    }

                    // Album art is read only when the provider reports that it supports art.
                    if (GracenoteMetadataProvider.Instance.IsAlbumArtSupported)
                    {
                        // Gets the album art.
                        System.Runtime.InteropServices.ComTypes.IStream cover = disc.Cover as System.Runtime.InteropServices.ComTypes.IStream;
                        if (cover != null)
                        {
                            System.Runtime.InteropServices.ComTypes.STATSTG stg;
                            // Stat supplies the stream size, which sizes the buffer so that a
                            // single Read pulls in the whole cover.
                            cover.Stat(out stg, 1);
                            byte[] data = new byte[stg.cbSize];
                            cover.Read(data, data.Length, IntPtr.Zero);
                            // The bytes now sit in a managed array, so the COM stream is released
                            // at once and the MemoryStream wraps the copy.
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(cover);
                            AlbumArtStream = new System.IO.MemoryStream(data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each read builds a new thumbnail from AlbumArtStream and writes are ignored, so the art
        /// always reflects the stream.
        /// </summary>
        public override ImageSource AlbumArt
        {
            get
            {
                return ImageProvider.CreateThumbnailImageSource(AlbumArtStream);
            }
            set
            {
                // No Change Notification
            }
        }
    }

    /// <summary>
    /// View model provides data and notifications for custom track metadata.
    /// </summary>
    public sealed class CustomItemViewModel : MatchItemViewModel
    {
        /// <summary>
        /// Overwrites every field with the source's values. The AlbumArtStream reference is
        /// assigned, so both entries refer to the same stream object.
        /// </summary>
        public void Update(MatchItemViewModel source)
        {
            if (source==null)
            {
                throw new ArgumentNullException("source");
            }

            // update metadata
            ProductId	= source.ProductId;
            ExtendedData= source.ExtendedData;
            TrackId     = source.TrackId;
            Title       = source.Title;
            Album       = source.Album;
            Artist      = source.Artist;
            Genre       = source.Genre;
            AlbumArt    = source.AlbumArt;
            AlbumArtStream = source.AlbumArtStream;
            // The chosen file follows the art: only a custom source carries one.
            AlbumArtFile = source is CustomItemViewModel ? ((CustomItemViewModel)source).AlbumArtFile : null;
        }

        /// <summary>
        /// Path of the image file the user picked through ChangeAlbumArtCommand. It is null when
        /// the art came from a non-custom entry.
        /// </summary>
        public string AlbumArtFile
        {
            get;
            set;
        }
    }

    /// <summary>
    /// View model provides data and notifications for track metadata.
    /// </summary>
    public sealed class TrackViewModel : MatchItemViewModel
    {
        #region Fields
        /// <summary>
        /// Ordered candidates keyed by MatchType, with the Original entry added first by the
        /// constructor. AddCustomMatch reuses a Custom entry only when that entry is the last one
        /// in the list.
        /// </summary>
        private readonly IList<KeyValuePair<MatchType, MatchItemViewModel>> matchItems = new ObservableCollection<KeyValuePair<MatchType, MatchItemViewModel>>();
        /// <summary>
        /// Default collection view over matchItems. Its current position decides which entry the
        /// wrapper properties read and write.
        /// </summary>
        private ICollectionView matchTypes;
        /// <summary>
        /// currentItem and currentMatch are cached from the view's current item by
        /// matchTypes_CurrentChanged and are not set anywhere else.
        /// </summary>
        private MatchItemViewModel currentItem;
        private MatchType currentMatch;

        private bool isGettingMetadataFinished;
        #endregion

        #region Constructor
        /// <summary>
        /// The view must exist and be subscribed before the original entry is added, so that
        /// MoveCurrentToFirst in AddOriginalMatch fires the handler and sets currentItem.
        /// </summary>
        public TrackViewModel(IUIMediaItem mediaItem)
        {
            matchTypes = CollectionViewSource.GetDefaultView(matchItems);
            matchTypes.CurrentChanged += new EventHandler(matchTypes_CurrentChanged);
            AddOriginalMatch(mediaItem);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Linear scan that returns the first entry with the given key, or null when no entry
        /// matches.
        /// </summary>
        public MatchItemViewModel this[MatchType matchType]
        {
            get
            {
                foreach (var item in matchItems)
                {
                    if (item.Key == matchType)
                    {
                        return item.Value;
                    }
                }
                return null;
            }
        }

        public ICollectionView MatchTypes
        {
            get
            {
                return matchTypes;
            }
        }

        public MatchItemViewModel CurrentItem
        {
            get 
            {
                return currentItem; 
            }
        }

        public MatchType CurrentMatch
        {
            get 
            {
                return currentMatch; 
            }
        }

        /// <summary>
        /// Stores the flag and notifies only on a real change; nothing else in this class reads it.
        /// </summary>
        public bool IsGettingMetadataFinished
        {
            get
            {
                return isGettingMetadataFinished;
            }

            set
            {
                if (isGettingMetadataFinished != value)
                {
                    isGettingMetadataFinished = value;
                    ReportPropertyChanged("IsGettingMetadataFinished");
                }
            }
        }
        #endregion

        #region CurrentItem wrapper with notifications
        /// <summary>
        /// The wrapper properties dereference currentItem, so they need a current entry; the
        /// constructor arranges one by selecting the Original entry.
        /// </summary>
        public override int TrackId
        {
            get
            {
                return currentItem.TrackId;
            }
            set
            {
                if (currentItem.TrackId != value)
                {
                    // When the current entry is not Custom, AddCustomMatch copies it into the
                    // custom entry and moves the view there. The CurrentChanged handler then
                    // repoints currentItem, so the next line writes to the custom copy. For
                    // example, changing the title from "A" to "B" on Original leaves Original at
                    // "A" and selects a Custom entry holding "B".
                    if (currentMatch != MatchType.Custom)
                    {
                        AddCustomMatch(currentItem);
                    }
                    currentItem.TrackId = value;
                    ReportPropertyChanged("TrackId");
                }
            }
        }

        public override string Album
        {
            get
            {
                return currentItem.Album;
            }
            set
            {
                if (currentItem.Album != value)
                {
                    // Same copy-then-edit flow as TrackId.
                    if (currentMatch != MatchType.Custom)
                    {
                        AddCustomMatch(currentItem);
                    }
                    currentItem.Album = value;
                    ReportPropertyChanged("Album");
                }
            }
        }

        public override string Artist
        {
            get
            {
                return currentItem.Artist;
            }
            set
            {
                if (currentItem.Artist != value)
                {
                    // Same copy-then-edit flow as TrackId.
                    if (currentMatch != MatchType.Custom)
                    {
                        AddCustomMatch(currentItem);
                    }
                    currentItem.Artist = value;
                    ReportPropertyChanged("Artist");
                }
            }
        }

        public override string Title
        {
            get
            {
                return currentItem.Title;
            }
            set
            {
                if (currentItem.Title != value)
                {
                    // Same copy-then-edit flow as TrackId.
                    if (currentMatch != MatchType.Custom)
                    {
                        AddCustomMatch(currentItem);
                    }
                    currentItem.Title = value;
                    ReportPropertyChanged("Title");
                }
            }
        }

        public override string Genre
        {
            get
            {
                return currentItem.Genre;
            }
            set
            {
                if (currentItem.Genre != value)
                {
                    // Same copy-then-edit flow as TrackId.
                    if (currentMatch != MatchType.Custom)
                    {
                        AddCustomMatch(currentItem);
                    }
                    currentItem.Genre = value;
                    ReportPropertyChanged("Genre");
                }
            }
        }

        public override ImageSource AlbumArt
        {
            get
            {
                // The art shown is always the current entry's own art.
                return currentItem.AlbumArt;
            }
            set
            {
                // Art changes go through ChangeAlbumArtCommand.
            }
        }
        #endregion

        #region Event Handlers
        void matchTypes_CurrentChanged(object sender, EventArgs e)
        {
            if (matchTypes.CurrentItem != null)
            {
                // The cast holds because the view only ever wraps the KeyValuePair entries of
                // matchItems.
                KeyValuePair<MatchType, MatchItemViewModel> match = (KeyValuePair<MatchType, MatchItemViewModel>)matchTypes.CurrentItem;
                currentItem = match.Value;
                currentMatch = match.Key;
                // Every wrapped field is announced along with the selection, so bindings reread
                // all of them from the new entry.
                ReportPropertyChanged( new string[] { "TrackId", "Album", "Artist", "Title", "Genre", "AlbumArt", "CurrentMatch", "CurrentItem" });
            }
            else
            {
                // currentMatch keeps its previous value in this branch.
                currentItem = null;
            }
        }
        #endregion

        /// <summary>
        /// Must run on an empty list; Trace.Assert reports a broken order instead of throwing.
        /// MoveCurrentToFirst then selects the new entry.
        /// </summary>
        public void AddOriginalMatch(IUIMediaItem mediaItem)
        {
            if (mediaItem == null)
            {
                throw new ArgumentNullException("mediaItem");
            }
            Trace.Assert(matchItems.IsNullOrEmpty(), "You have to add original match firstly");
            matchItems.Add(new KeyValuePair<MatchType, MatchItemViewModel>(MatchType.Original, new OriginalItemViewModel(mediaItem)));
            matchTypes.MoveCurrentToFirst();
        }

        public void AddGracenoteMatch(NDisc disc)
        {
            if (disc == null)
            {
                throw new ArgumentNullException("disc");
            }

            Trace.Assert(!matchItems.IsNullOrEmpty(), "You have to add original match firstly");
            
            // The key is Gracenote plus the number of entries after the first. With only Original
            // present, the first disc match gets Gracenote, the next gets Gracenote + 1, and so
            // on. MatchTypeConverter turns these offsets back into match numbers.
            MatchType type = (MatchType)(matchItems.Count - 1 + (int)MatchType.Gracenote);
            matchItems.Add(new KeyValuePair<MatchType, MatchItemViewModel>(type, new GracenoteItemViewModel(disc)));
            // Only the first disc match is selected automatically; later matches join the list
            // without moving the selection.
            if (matchItems.Count == 2)
            {
                matchTypes.MoveCurrentToPosition(1);
            }
        }

        /// <summary>
        /// Reuses the last entry when it is already a CustomItemViewModel and otherwise appends a
        /// new entry keyed Custom. It then refreshes that entry from source and selects it. When
        /// source is that custom entry itself, Update reassigns its own values and keeps its
        /// AlbumArtFile.
        /// </summary>
        public CustomItemViewModel AddCustomMatch(MatchItemViewModel source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            Trace.Assert(!matchItems.IsNullOrEmpty(), "You have to add original match firstly");
            CustomItemViewModel customItem = matchItems[matchItems.Count - 1].Value as CustomItemViewModel;
            if (customItem == null)
            {
                customItem = new CustomItemViewModel();
                // Inserting at Count appends the entry at the end.
                matchItems.Insert(matchItems.Count, new KeyValuePair<MatchType, MatchItemViewModel>(MatchType.Custom, customItem));
            }

            customItem.Update(source);
            // Selecting the entry raises CurrentChanged, which repoints currentItem for the
            // wrapped setters and the art command.
            matchTypes.MoveCurrentToLast();
            return customItem;
        }

        protected override void Dispose(bool disposing)
        {
            // The AlbumArt assignment in the base cleanup reaches this class's override, which
            // ignores it.
            base.Dispose(disposing);
            if (disposing)
            {
                // A fresh EventHandler removes the earlier one because delegates compare equal by
                // target and method.
                matchTypes.CurrentChanged -= new EventHandler(matchTypes_CurrentChanged);
                foreach (var item in matchItems)
                {
                    // Each entry closes its stream, and OriginalItemViewModel also detaches from
                    // its library item.
                    item.Value.Dispose();
                }
                // The clear is queued on the application dispatcher rather than run inline, so the
                // bound collection changes on that thread after the current work finishes.
                App.Current.Dispatcher.BeginInvoke((Action)(() => matchItems.Clear()) );
            }
        }

        #region Commands

        /// <summary>
        /// Gets the ChangeAlbumArt command.
        /// </summary>
        public ICommand ChangeAlbumArtCommand
        {
            get
            {
                // A new command object is built on every read. It can execute whenever some entry
                // is current.
                return new GenericCommand
                {
                    CanExecuteCallback = delegate { return currentItem != null; },
                    ExecuteCallback = delegate(object param)
                    {
                        if (currentItem == null)
                        {
                            return;
                        }
                        // Returns early unless an Original entry exists.
                        OriginalItemViewModel originalItem = this[MatchType.Original] as OriginalItemViewModel;
                        if (originalItem == null)
                        {
                            return; 
                        }
                        var openDialog = new System.Windows.Forms.OpenFileDialog
                        {
                            Filter = "Image Files|*.jpg;*.jpeg;*.png;*.bmp;*.gif",
                        };
                        // Cancelling the dialog leaves everything unchanged.
                        if (openDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        {
                            return;
                        }
                        string albumArtFile = openDialog.FileName;

                        if (System.IO.File.Exists(albumArtFile))
                        {
                            try
                            {
                                System.IO.Stream imageStream = null;
                                // The picked image is resized with a 300 by 300 target, exported
                                // as PNG, and rewound so that BitmapFrame decodes from the first
                                // byte.
                                Size thumbnailSize = new Size(300, 300);
                                using (var imageManager = new ImageManager(albumArtFile))
                                {
                                    imageManager.Apply(new ResizeOperation(true, thumbnailSize));
                                    imageStream = imageManager.Export(ImageProcess_ImageFormat.IF_PNG);
                                    imageStream.Seek(0, System.IO.SeekOrigin.Begin);
                                }

                                // Decoding happens before AddCustomMatch, so a file that fails to
                                // load throws before any custom entry is created or selected.
                                var source = BitmapFrame.Create(imageStream);

                                // A new cover forks a custom copy of the current entry just as
                                // text edits do, and the file path and image are then set on that
                                // copy.
                                CustomItemViewModel customItem = AddCustomMatch(currentItem);
                                if (customItem != null)
                                {
                                    customItem.AlbumArtFile = albumArtFile;
                                    customItem.AlbumArt = source;
                                    // Raised by hand because the wrapper's AlbumArt setter ignores
                                    // writes.
                                    ReportPropertyChanged("AlbumArt");
                                }
                            }
                            catch (Exception x)
                            {
                                // I/O, unsupported-format and file-format failures are shown to
                                // the user as a corrupt cover; any other exception is only traced.
                                if (x.IsIORelatedException() || x is NotSupportedException || x is System.IO.FileFormatException)
                                {
                                    UXMessageBox.Show(Strings.IDS_ALBUM_COVDER_CORRUPT, Sdk.Resources.Strings.IDS_APP_TITLE);
                                }
                                else
                                {
                                    MHStackTrace.Instance.Trace(x);
                                }
                            }
                        }
                                                
                    }
                };
            }
        }
        #endregion
    }

    /// <summary>
    /// Maps a MatchType key to the label shown for it in the match list.
    /// </summary>
    public class MatchTypeConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a boxed MatchType, including null, yields an empty string.
            var matchType = value as MatchType?;
            if (matchType.HasValue)
            {
                switch (matchType.Value)
                {
                    case MatchType.Original:
                        return Strings.IDS_GETMETADATA_ORIGINAL;
                    case MatchType.Custom:
                        return Strings.IDS_GETMETADATA_CUSTOM;
                    case MatchType.Gracenote:
                        return Strings.IDS_GETMETADATA_BEST_MATCH;
                    default:
                        // Keys above Gracenote are numbered from it: Gracenote + 1 shows as match
                        // 2, and Gracenote + 2 as match 3.
                        return string.Format(CultureInfo.CurrentCulture, Strings.IDS_GETMETADATA_MATCH, (int)matchType.Value - (int)MatchType.Gracenote + 1);
                }                
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The conversion is one-way, so converting back always throws.
            throw new NotSupportedException();
        }

        #endregion
    }
}
