/*
 * Builds the general info panel for a selection of pictures, videos, movies or TV show entries.
 * Inspect reads the TV show browsing state on the UI thread and routes to one single-item or one
 * multi-item inspector. Each inspector appends label/value rows to ItemsInfo. Single-item
 * inspectors also fill editableProperties with property keys or write-back commands, set
 * renameFileName and openFilePath to row labels, and may build ChangeRatingCommand. Inspect itself
 * and several inspectors add into count, size, rating and date fields that only Reset zeroes, so
 * Reset must run before each Inspect for those totals to start fresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Helper;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Converters;
using Elnolin.Sdk.ViewModels;
using Strings = Elnolin.Sdk.Resources.Strings;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Exported once per media kind under the same "GeneralInfo" key, so a single class serves both
    /// picture and video selections. The rating, editing and thumbnail contracts it implements are
    /// backed by the properties below.
    /// </summary>
    [ExportItemInfoInspector("GeneralInfo", MediaKind.Picture)]
    [ExportItemInfoInspector("GeneralInfo", MediaKind.Video)]
    public class PhotoVideoInfoInspector : ItemInfoInspector, IItemRating, IItemEditable, IItemThumbnail
    {
        /// <summary>
        /// Deferred OfType query over the last selection given to Inspect, so each enumeration
        /// re-filters that collection. It is null until Inspect has run with a non-empty selection,
        /// and IsValid, Thumbnail and ToString all read it.
        /// </summary>
        private IEnumerable<IMediaItem> mediaItems;
        /// <summary>
        /// Byte sum of file sizes gathered by the multi-item and TV show inspectors; it only grows
        /// with += and returns to 0 in Reset.
        /// </summary>
        private long totalSize;

        /// <summary>
        /// Selected item count. In a TV show browser it is the size of the active mode's selection;
        /// otherwise it is the number of IMediaItem entries. Inspect adds to it, Reset zeroes it,
        /// and every average in this class divides by it.
        /// </summary>
        private int mediaItemsCount;
        /// <summary>
        /// Holds an integer running sum of Rating values, not an average; InspectPhotosAndVideos
        /// divides it by mediaItemsCount to get rating.
        /// </summary>
        private int averageRating;
        /// <summary>
        /// Running sum of parsed movie ratings used by InspectMovies and InspectTVShows, which
        /// divide it by mediaItemsCount and round to one decimal. Locals with the same name shadow
        /// it, so only the this.-qualified uses touch this field.
        /// </summary>
        private double averageMovieRating;
        /// <summary>
        /// Per-kind tallies that pick the singular or plural summary text; an item of any other
        /// MediaKind counts toward neither.
        /// </summary>
        private int photosCount;
        private int videosCount;
        /// <summary>
        /// The date range starts at opposite extremes so that the first accepted creation time sets
        /// both ends. InspectPhotosAndVideos later tests for these sentinel values to detect that
        /// no time was accepted.
        /// </summary>
        private DateTime startDate = DateTime.MaxValue;
        private DateTime endDate = DateTime.MinValue;
        /// <summary>
        /// Backing value of Rating. InspectPhoto, InspectVideo and InspectPhotosAndVideos write it
        /// directly; the movie and TV show inspectors write it through the property.
        /// </summary>
        private double rating;
        /// <summary>
        /// These hold the label of the row that can be renamed or opened, which is the file name or
        /// storage location string, or stay empty when no such row applies. Inspect empties both
        /// before each inspection.
        /// </summary>
        private string renameFileName;
        private string openFilePath;
        /// <summary>
        /// Cached thumbnail bytes of the first item. SetThumbnail fills it only when a stream was
        /// read, and sets it to null for offline OneDrive files still lacking a completed thumbnail
        /// or on any extraction error.
        /// </summary>
        private byte[] thumbnail;
        /// <summary>
        /// Exposed only through the explicit IItemThumbnail.IsValid; it is true once a thumbnail
        /// stream has been read for the current item.
        /// </summary>
        private bool iitIsValid;
        /// <summary>
        /// Each entry names a label matching an ItemsInfo row and carries either a property key to
        /// write or a command that pushes new text into a view model. The list is cleared at the
        /// start of each Inspect.
        /// </summary>
        private IList<EditableItem> editableProperties = new List<EditableItem>();

        public PhotoVideoInfoInspector()
        {
        }

        /// <summary>
        /// Plain pass-through to rating. No change notification is raised here, so readers see a
        /// new value only when they query it again.
        /// </summary>
        public double Rating
        {
            get { return rating; }
            set { rating = value; }
        }

        /// <summary>
        /// Inspect sets this to null, and only the movie and TV show inspectors replace it, so
        /// photos and plain videos leave it null. The command parameter is a MediaItemInfo whose
        /// NewFileName carries the new rating text.
        /// </summary>
        public ICommand ChangeRatingCommand { get; set; }

        public bool IsValid
        {
            // Reports whether the last selection yielded any IMediaItem. This differs from the
            // explicit IItemThumbnail.IsValid below, which reports thumbnail success.
            get { return !mediaItems.IsNullOrEmpty(); }
        }

        public string RenameFileName
        {
            get { return renameFileName; }
        }

        public string OpenFilePath
        {
            get { return openFilePath; }
        }

        public IEnumerable<EditableItem> EditableProperties
        {
            get { return editableProperties; }
        }

        /// <summary>
        /// Constant true for every selection.
        /// </summary>
        public bool IsFirstOnly { get { return true; } }

        public byte[] Thumbnail
        {
            get
            {
                // Extraction is lazy when nothing is cached, so a failed extraction is retried on
                // every read. The result stays null when the first item is missing, has no
                // ObjectId, is an offline file without a finished thumbnail, or throws during
                // extraction.
                if (thumbnail == null)
                {
                    SetThumbnail(mediaItems.FirstOrDefault());
                }

                return thumbnail;
            }
        }

        bool IItemThumbnail.IsValid
        {
            get { return iitIsValid; }
        }

        /// <summary>
        /// Lists the display names of the selection. For items a.jpg and b.jpg the result is
        /// "PhotoVideoInfoInspector { a.jpg, b.jpg,  }", because each name adds ", " and the
        /// closing text adds another space.
        /// </summary>
        public override string ToString()
        {
            string result = "PhotoVideoInfoInspector { ";
            foreach (var item in mediaItems)
            {
                result = result + item.DisplayName + ", ";
            }
            result += " }";

            return result;
        }

        /// <summary>
        /// Returns false for a null or empty selection without touching any state. Otherwise it
        /// clears per-inspection output and dispatches on mediaItemsCount, on whether a TV show
        /// browser is active, and on the first item's type or kind. An exception from the chosen
        /// inspector is traced and the result becomes false, but rows added before the throw remain
        /// in ItemsInfo.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override bool Inspect(IEnumerable items)
        {
            var isInspected = false;

            if (items.IsNullOrEmpty())
            {
                return false;
            }

            // Cleared first, so a selection whose inspector builds no rating command, such as a
            // photo, does not keep the previous selection's command.
            ChangeRatingCommand = null;

            ItemsInfo.Clear();

            renameFileName = string.Empty;
            openFilePath = string.Empty;
            editableProperties.Clear();

            // The query is deferred, so later enumerations see the items collection as it is at
            // that moment, filtered to IMediaItem entries.
            mediaItems = items.OfType<IMediaItem>();

            var isTVShow = false;

            // Runs synchronously on the UI thread, where the main and TV show view models are
            // read. The writes to isTVShow and mediaItemsCount inside the lambda can be relied on
            // afterwards because Invoke blocks until the lambda returns.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var TVShowViewModel = GetTVShowBrowsingViewModel();
                if (TVShowViewModel != null)
                {
                    isTVShow = true;

                    // In a TV show browser the count comes from the active mode's selection rather
                    // than from items. For example, three selected seasons in SeasonView add 3
                    // regardless of how many entries items holds. An unrecognised mode adds
                    // nothing.
                    if (TVShowViewModel.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.TVShowView")
                    {
                        mediaItemsCount += TVShowViewModel.SelectedTVShows.Count;
                    }
                    else if (TVShowViewModel.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.SeasonView")
                    {
                        mediaItemsCount += TVShowViewModel.SelectedSeasons.Count;
                    }
                    else if (TVShowViewModel.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.EpisodeView")
                    {
                        mediaItemsCount += TVShowViewModel.SelectedEpisodes.Count;
                    }
                }
                else
                {
                    // Count() enumerates the deferred OfType query, so only IMediaItem entries are
                    // counted.
                    mediaItemsCount += mediaItems.Count();
                }
            });

            // The first item drives both the thumbnail and the single-item branch. Its thumbnail
            // is set before inspection, so an inspector that throws does not prevent it.
            var firstItem = mediaItems.FirstOrDefault();
            SetThumbnail(firstItem);

            try
            {
                // For several items, TV show mode wins, then a MovieItemViewModel first item
                // selects the movie summary, and anything else is treated as a photo and video
                // mix. For one item, pictures are checked before TV show mode, so a single picture
                // in a TV show browser still goes to InspectPhoto.
                if (mediaItemsCount > 1)
                {
                    if (isTVShow)
                    {
                        isInspected = InspectTVShows();
                    }
                    else if (firstItem as MovieItemViewModel != null)
                    {
                        isInspected = InspectMovies();
                    }
                    else
                    {
                        isInspected = InspectPhotosAndVideos();
                    }
                }
                else if (firstItem.MediaKind == MediaKind.Picture)
                {
                    isInspected = InspectPhoto(firstItem);
                }
                else if (isTVShow)
                {
                    isInspected = InspectTVShow(firstItem);
                }
                else
                {
                    isInspected = InspectVideo(firstItem);
                }
            }
            catch (Exception ex)
            {
                // isInspected stays false here, because it is assigned only after the inspector
                // returns.
                MHStackTrace.Instance.Trace(ex);
            }

            return isInspected;
        }

        /// <summary>
        /// Clears iitIsValid first, so it becomes true only after a successful read in this call.
        /// The thumbnail is requested at maximum size, keyed on ObjectId and modification time,
        /// with an extraction mode derived from the item's URI. A null item or ObjectId skips
        /// extraction and leaves the cached bytes as they were.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void SetThumbnail(IMediaItem item)
        {
            iitIsValid = false;
            try
            {
                if (item != null && item.ObjectId != null)
                {
                    var libraryItemViewModel = item as LibraryItemViewModel;
                    // Offline OneDrive files whose thumbnail is not yet completed are not fetched.
                    // They get no thumbnail, and iitIsValid stays false.
                    if (libraryItemViewModel != null
                        && libraryItemViewModel.IsOneDriveFileOffline
                        && libraryItemViewModel.ThumbnailState != ThumbnailState.Completed)
                    {
                        thumbnail = null;
                        return;
                    }

                    var thumbnailExtractionMode = item.Uri.GetThumbnailExtractionMode();
                    var thumbStream = ThumbnailExtractor.GetThumbnailStreamFromSmm(
                        item.ObjectId,
                        ThumbnailSize.Maximum,
                        item.FileModificationTime,
                        thumbnailExtractionMode);
                    if (thumbStream != null)
                    {
                        // The buffer is sized from the stream length and read in one Read call.
                        // The Thumbnail getter passed as the target returns this new array because
                        // thumbnail is already non-null at that point, so no nested extraction
                        // starts.
                        thumbnail = new byte[thumbStream.Length];
                        thumbStream.Read(Thumbnail, 0, (int)thumbStream.Length);

                        iitIsValid = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any extraction failure leaves no thumbnail and iitIsValid false; the error is
                // only traced.
                thumbnail = null;
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// Zeroes the accumulators and restores the date sentinels. It leaves rating, the
        /// thumbnail, ItemsInfo and the editable rows alone; Inspect clears the last two itself.
        /// </summary>
        public override void Reset()
        {
            startDate = DateTime.MaxValue;
            endDate = DateTime.MinValue;
            totalSize = 0;
            mediaItemsCount = 0;
            averageMovieRating = 0;
            averageRating = 0;
            photosCount = 0;
            videosCount = 0;
        }

        /// <summary>
        /// Adds up to two rows: a taken date from ItemCreationTime for file items that are not
        /// movies, and a modified date. Cloud items whose modification time passes the minimum-date
        /// check use that time and return before the property lookup. All other items read
        /// DateModified from the property store, where a missing value or the UTC DateTime default
        /// adds no row and a real value is shown in local time.
        /// </summary>
        private void GetItemDateTimes(IMediaItem item)
        {
            if (item == null)
            {
                return;
            }

            if (item.Uri.IsFile && (item as MovieItemViewModel == null))
            {
                AddItemInfo(ItemsInfo, Strings.IDS_TAKEN_DATE, item.ItemCreationTime.ToString(CultureInfo.CurrentCulture));
            }

            if (item as ICloudItem != null && item.FileModificationTime >= new DateTime(1900, 1, 1))
            {
                AddItemInfo(ItemsInfo, Strings.IDS_MODIFIED_DATE, item.FileModificationTime.ToString(CultureInfo.CurrentCulture));
                return;
            }

            var extPropKey = PropertyKeyFactory.Create(PredefinedPropertyKey.DateModified);
            var extPropKeys = new[] { extPropKey };
            var returnProperties = GetProperties(item, extPropKeys);
            if (returnProperties != null)
            {
                var defaultValue = new DateTime(1, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                var modifiedDate = returnProperties.TryGetObject(extPropKey) as DateTime?;
                if (modifiedDate.GetValueOrDefault(defaultValue) != defaultValue)
                {
                    AddItemInfo(ItemsInfo, Strings.IDS_MODIFIED_DATE, modifiedDate.Value.ToLocalTime().ToString(CultureInfo.CurrentCulture));
                }
            }
        }

        /// <summary>
        /// Queries the ImageDimensions property for the given stream type. A resolution row is
        /// added only when both width and height are positive, using the localized width/height
        /// format; a missing property or a zero side adds nothing.
        /// </summary>
        private void GetItemResolution(IMediaItem item, string steamType)
        {
            var extPropKey = PropertyKeyFactory.Create(PredefinedPropertyKey.ImageDimensions);
            var extPropKeys = new[] { extPropKey };
            var returnProperties = GetProperties(item, extPropKeys, steamType);
            if (returnProperties != null)
            {
                var resolution = returnProperties.TryGetObject(extPropKeys[0]) as Dimension?;
                if (resolution.HasValue
                    && resolution.HasValue
                    && resolution.Value.Width > 0
                    && resolution.Value.Height > 0)
                {
                    AddItemInfo(
                        ItemsInfo,
                        Strings.IDS_RESOLUTION,
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Strings.IDS_ITEM_INFO_PICTURES_RESOLUTION_FORMAT,
                            resolution.Value.Width,
                            resolution.Value.Height));
                }
            }
        }

        private void GetIPTCProperties(IMediaItem item)
        {
            var extPropKeys = new[] { PropertyKeyFactory.Create(ExtendedPropertyKey.ImageIptcExtCopyrightNotice), PropertyKeyFactory.Create(ExtendedPropertyKey.ImageIptcExtByline) };
            var returnProperties = GetProperties(item, extPropKeys);
            if (returnProperties != null)
            {
                var copyright = returnProperties.TryGetObject(extPropKeys[0]);
                var author = returnProperties.TryGetObject(extPropKeys[1]);
                
                if (copyright != null)
                {
                    var copyrightString = copyright.ToString();
                    if (!copyrightString.IsNullOrEmpty())
                    {
                        AddItemInfo(ItemsInfo, Strings.IDS_IPTC_COPYRIGHT, copyrightString);
                        editableProperties.Add(new EditableItem() { PropertyName = Strings.IDS_IPTC_COPYRIGHT, PropertyKey = PropertyKeyFactory.Create(ExtendedPropertyKey.ImageIptcExtCopyrightNotice) });
                    }
                }
                if (author != null)
                {
                    var authorString = author.ToString();
                    if (!authorString.IsNullOrEmpty())
                    {
                        AddItemInfo(ItemsInfo, Strings.IDS_IPTC_CREATOR, authorString);
                        editableProperties.Add(new EditableItem() { PropertyName = Strings.IDS_IPTC_CREATOR, PropertyKey = PropertyKeyFactory.Create(ExtendedPropertyKey.ImageIptcExtByline) });
                    }
                }
            }
        }

        /// <summary>
        /// Builds the rows for one picture in a fixed order: file name, title, comment, type, size,
        /// IPTC fields, dates, resolution, then storage location. Library items get a renameable
        /// file name row. Cloud items show the file name without rename and return before the
        /// storage location, leaving openFilePath empty.
        /// </summary>
        private bool InspectPhoto(IMediaItem item)
        {
            if (item == null)
            {
                return false;
            }

            rating = item.Rating;

            if (item.IsInLibrary)
            {
                renameFileName = Strings.IDS_FILE_NAME;
                AddItemInfo(ItemsInfo, Strings.IDS_FILE_NAME, item.FileName);
            }
            else if (item as ICloudItem != null)
            {
                AddItemInfo(ItemsInfo, Strings.IDS_FILE_NAME, item.FileName);
            }

            // Title, comment and type rows appear only for file URIs, and only those get the Title
            // and Comment editable entries.
            if (item.Uri.IsFile)
            {
                // An empty or whitespace display name falls back to the file name in the title
                // row, while the editable entry still targets the Title property.
                string title = item.DisplayName.Trim();
                AddItemInfo(ItemsInfo, Strings.IDS_FILE_TITLE, title.IsNullOrEmpty() ? item.FileName : title);
                editableProperties.Add(new EditableItem() { PropertyName = Strings.IDS_FILE_TITLE, PropertyKey = PropertyKeyFactory.Create(PredefinedPropertyKey.Title) });
                AddItemInfo(ItemsInfo, Strings.IDS_COMMENT, item.Comment);
                editableProperties.Add(new EditableItem() { PropertyName = Strings.IDS_COMMENT, PropertyKey = PropertyKeyFactory.Create(PredefinedPropertyKey.Comment) });
                if (item.MimeType != null)
                {
                    // Shows the MIME subtype in upper case. For example "image/jpeg" has its slash
                    // at index 5, so Substring(6) gives "jpeg" and the row shows "JPEG". A type
                    // with no slash gives IndexOf -1, and the whole string is upper-cased.
                    AddItemInfo(ItemsInfo, Strings.IDS_FILE_TYPE, item.MimeType.Substring(item.MimeType.IndexOf("/", StringComparison.Ordinal) + 1).ToUpperInvariant());
                }
            }

            AddItemInfo(ItemsInfo, Strings.IDS_FILE_SIZE, FormatValueHelper.FormatFileSize(item.FileSize));
            GetIPTCProperties(item);
            GetItemDateTimes(item);
            GetItemResolution(item, StreamTypeImage);

            if (item as ICloudItem != null)
            {
                return true;
            }

            // The current content type is read on the UI thread. In the image and video content
            // view the raw original URI string is shown as the location, without any translation.
            bool isImageVideoContent = false;
            Application.Current.Dispatcher.Invoke(() =>
            {
                var mainViewModel = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
                if (mainViewModel != null
                    && mainViewModel.CurrentContentViewModel != null
                    && mainViewModel.CurrentContentViewModel.CurrentContentType == "ContentType.ImageVideo")
                {
                    isImageVideoContent = true;
                }
            });

            if (isImageVideoContent)
            {
                AddItemInfo(ItemsInfo, Strings.IDS_STORAGE_LOCATION, item.Uri.OriginalString);
            }
            else if (!item.Uri.AbsoluteUri.StartsWith("wifi", StringComparison.OrdinalIgnoreCase)
                && !item.Uri.AbsoluteUri.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                // Wifi and http URIs get no location row, although openFilePath is still set
                // below. Usb and psp URIs are mapped to a file URI, and forward slashes are
                // replaced by DirectorySeparatorChar, which is a backslash on Windows. Other
                // schemes use the base class device description when it returns text, and
                // otherwise keep the original string.
                var uriString = item.Uri.OriginalString;
                if (item.Uri.AbsoluteUri.StartsWith("usb", StringComparison.OrdinalIgnoreCase)
                    || item.Uri.AbsoluteUri.StartsWith("psp", StringComparison.OrdinalIgnoreCase))
                {
                    var fileUri = VolumeIdPathMapper.TranslateToFileUri(item.Uri);
                    if (fileUri != null)
                    {
                        uriString = fileUri.OriginalString;
                        uriString = uriString.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
                    }
                }
                else
                {
                    var deviceInfo = AddDeviceRelatedInfo(item);
                    if (!deviceInfo.IsNullOrEmpty())
                    {
                        uriString = deviceInfo;
                    }
                }

                AddItemInfo(ItemsInfo, Strings.IDS_STORAGE_LOCATION, uriString);
            }
            
            // Set even when no location row was added for wifi or http items.
            openFilePath = Strings.IDS_STORAGE_LOCATION;

            return true;
        }

        /// <summary>
        /// Handles one video or movie in the same row order as InspectPhoto. A MovieItemViewModel
        /// gets editable title, year and release date rows plus a rating command, all writing to
        /// its Editing* properties. A plain file video gets the Title property entry and a MIME
        /// type row instead. A duration row is added when the converter yields text.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Double.TryParse(System.String,System.Double@)")]
        private bool InspectVideo(IMediaItem item)
        {
            if (item == null)
            {
                return false;
            }

            var movieItem = item as MovieItemViewModel;

            // For movies this value is replaced further down by the parsed MovieRating.
            rating = item.Rating;

            if (item.IsInLibrary)
            {
                renameFileName = Strings.IDS_FILE_NAME;
                AddItemInfo(ItemsInfo, Strings.IDS_FILE_NAME, item.FileName);
            }
            else if (item as ICloudItem != null)
            {
                AddItemInfo(ItemsInfo, Strings.IDS_FILE_NAME, item.FileName);
            }

            if (movieItem != null)
            {
                AddItemInfo(ItemsInfo, Strings.IDS_FILE_TITLE, movieItem.Name);
                // Movie titles are edited through a command rather than a property key. The new
                // text arrives in MediaItemInfo.NewFileName and is assigned to EditingName; any
                // other parameter type is ignored.
                editableProperties.Add(new EditableItem()
                {
                    PropertyName = Strings.IDS_FILE_TITLE,
                    ChangePropertyCommand = new GenericCommand()
                    {
                        CanExecuteCallback = parameter => true,
                        ExecuteCallback = parameter =>
                        {
                            var newParameter = parameter as MediaItemInfo;
                            if (newParameter == null)
                            {
                                return;
                            }

                            movieItem.EditingName = newParameter.NewFileName;
                            LiveGuideHelper.Instance.Select(2, 5, 19, 0, 5, 0, "Title", string.Empty);
                        }
                    }
                });
            }
            else if (item.Uri.IsFile)
            {
                // Same title fallback and MIME handling as in InspectPhoto, but with no comment
                // row for videos.
                var title = item.DisplayName.Trim();
                AddItemInfo(ItemsInfo, Strings.IDS_FILE_TITLE, title.IsNullOrEmpty() ? item.FileName : title);
                editableProperties.Add(new EditableItem() { PropertyName = Strings.IDS_FILE_TITLE, PropertyKey = PropertyKeyFactory.Create(PredefinedPropertyKey.Title) });  
                if (item.MimeType != null)
                {
                    AddItemInfo(ItemsInfo, Strings.IDS_FILE_TYPE, item.MimeType.Substring(item.MimeType.IndexOf("/", StringComparison.Ordinal) + 1).ToUpperInvariant());
                }
            }

            AddItemInfo(ItemsInfo, Strings.IDS_FILE_SIZE, FormatValueHelper.FormatFileSize(item.FileSize));
            GetItemDateTimes(item);
            GetItemResolution(item, StreamTypeVideo);
            if (movieItem != null)
            {
                // A null Year shows as empty text. Its editable entry uses NumberConverter,
                // accepts digits only and falls back to the unknown text.
                AddItemInfo(ItemsInfo, Strings.IDS_YEAR, movieItem.Year ?? string.Empty);
                editableProperties.Add(new EditableItem()
                {
                    PropertyName = Strings.IDS_YEAR,
                    Converter = new NumberConverter(),
                    IsNumberOnly = true,
                    FallbackText = Strings.IDS_UNKNOWN,
                    ChangePropertyCommand = new GenericCommand()
                    {
                        CanExecuteCallback = parameter => true,
                        ExecuteCallback = parameter =>
                        {
                            var newParameter = parameter as MediaItemInfo;
                            if (newParameter == null)
                            {
                                return;
                            }

                            movieItem.EditingYear = newParameter.NewFileName;
                            LiveGuideHelper.Instance.Select(2, 5, 19, 0, 5, 0, "Year", string.Empty);
                        }
                    }
                });

                // An empty release date shows the unknown text. The entry has CanEdit false and
                // IsShowCalendar true, and its command writes NewFileName into
                // EditingDateReleased.
                AddItemInfo(ItemsInfo, Strings.IDS_RELEASED_DATE, movieItem.DateReleased.IsNullOrEmpty() ? Strings.IDS_UNKNOWN : movieItem.DateReleased);
                editableProperties.Add(new EditableItem()
                {
                    PropertyName = Strings.IDS_RELEASED_DATE,
                    FallbackText = Strings.IDS_UNKNOWN,
                    IsShowCalendar = true,
                    CanEdit = false,
                    ChangePropertyCommand = new GenericCommand()
                    {
                        CanExecuteCallback = parameter => true,
                        ExecuteCallback = parameter =>
                        {
                            var newParameter = parameter as MediaItemInfo;
                            if (newParameter == null)
                            {
                                return;
                            }

                            movieItem.EditingDateReleased = newParameter.NewFileName;
                            LiveGuideHelper.Instance.Select(2, 5, 19, 0, 5, 0, "Date release", string.Empty);
                        }
                    }
                });

                // This local shadows the field of the same name, so a single movie's rating never
                // touches the multi-item sum. An unparsable MovieRating leaves 0, and that becomes
                // Rating.
                var averageMovieRating = 0.0;
                double.TryParse(movieItem.MovieRating, out averageMovieRating);
                Rating = averageMovieRating;
                // A parsable new rating is rounded to one decimal and stored as current-culture
                // text; in a culture with a period separator, 7.86 becomes "7.9". Otherwise
                // MovieRating is cleared and its previous text is assigned back through
                // EditingMovieRating.
                ChangeRatingCommand = new GenericCommand()
                {
                    CanExecuteCallback = parameter => true,
                    ExecuteCallback = parameter =>
                    {
                        var newParameter = parameter as MediaItemInfo;
                        if (newParameter == null)
                        {
                            return;
                        }

                        var result = 0.0;
                        if (double.TryParse(newParameter.NewFileName, out result))
                        {
                            movieItem.EditingMovieRating = Math.Round(result, 1).ToString(CultureInfo.CurrentCulture);
                        }
                        else
                        {
                            var oldMovieRating = movieItem.MovieRating;
                            movieItem.MovieRating = "";
                            movieItem.EditingMovieRating = oldMovieRating;
                        }

                        LiveGuideHelper.Instance.Select(2, 5, 14, 0, 2, 0, "Rating", string.Empty);
                    }
                };
            }

            // The duration row appears only when the converter produces non-empty text.
            var duration = (string)new DurationToStringConverter().Convert(item.Duration, null, null, CultureInfo.CurrentCulture);
            if (!string.IsNullOrEmpty(duration) && duration.Length > 0)
            {
                AddItemInfo(ItemsInfo, Strings.IDS_DURATION, duration);
            }

            // The rest matches InspectPhoto. Cloud items return with no location row and an empty
            // openFilePath, and the remaining schemes are handled the same way.
            if (item as ICloudItem != null)
            {
                return true;
            }

            bool isImageVideoContent = false;
            Application.Current.Dispatcher.Invoke(() =>
            {
                var mainViewModel = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
                if (mainViewModel != null
                    && mainViewModel.CurrentContentViewModel != null
                    && mainViewModel.CurrentContentViewModel.CurrentContentType == "ContentType.ImageVideo")
                {
                    isImageVideoContent = true;
                }
            });

            if (isImageVideoContent)
            {
                AddItemInfo(ItemsInfo, Strings.IDS_STORAGE_LOCATION, item.Uri.OriginalString);
            }
            else if (!item.Uri.AbsoluteUri.StartsWith("wifi", StringComparison.OrdinalIgnoreCase)
                && !item.Uri.AbsoluteUri.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                var uriString = item.Uri.OriginalString;
                if (item.Uri.AbsoluteUri.StartsWith("usb", StringComparison.OrdinalIgnoreCase)
                    || item.Uri.AbsoluteUri.StartsWith("psp", StringComparison.OrdinalIgnoreCase))
                {
                    var fileUri = VolumeIdPathMapper.TranslateToFileUri(item.Uri);
                    if (fileUri != null)
                    {
                        uriString = fileUri.OriginalString;
                        uriString = uriString.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
                    }
                }
                else
                {
                    var deviceInfo = AddDeviceRelatedInfo(item);
                    if (!deviceInfo.IsNullOrEmpty())
                    {
                        uriString = deviceInfo;
                    }
                }

                AddItemInfo(ItemsInfo, Strings.IDS_STORAGE_LOCATION, uriString);
            }
            
            openFilePath = Strings.IDS_STORAGE_LOCATION;

            return true;
        }

        /// <summary>
        /// Handles one selected show, season or episode. The view model is fetched again on the UI
        /// thread, and its mode decides which selection list supplies the entry and which title
        /// label is used; an unrecognised mode or an empty selection returns false. Episodes add
        /// file details; shows and seasons add a total size and an editable year. The rating is
        /// read from and written to show metadata.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Double.TryParse(System.String,System.Double@)")]
        private bool InspectTVShow(IMediaItem item)
        {
            var mediaItemViewMode = string.Empty;
            ITVShowBrowsingViewModel TVShowViewModel = null;
            ITVShowItemViewModel selectedItemViewModel = null;
            var title = string.Empty;

            Application.Current.Dispatcher.Invoke(() =>
            {
                TVShowViewModel = GetTVShowBrowsingViewModel();
                if (TVShowViewModel != null)
                {
                    mediaItemViewMode = TVShowViewModel.MediaItemViewMode;
                }
            });
            if (TVShowViewModel == null)
            {
                return false;
            }

            if (mediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.TVShowView")
            {
                selectedItemViewModel = TVShowViewModel.SelectedTVShows.FirstOrDefault();
                title = Elnolin.Sdk.Resources.Strings.IDS_TV_SHOW_TITLE;
            }
            else if (mediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.SeasonView")
            {
                selectedItemViewModel = TVShowViewModel.SelectedSeasons.FirstOrDefault();
                title = Elnolin.Sdk.Resources.Strings.IDS_SEASON_TITLE;
            }
            else if (mediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.EpisodeView")
            {
                selectedItemViewModel = TVShowViewModel.SelectedEpisodes.FirstOrDefault();
                // Only episodes offer renaming, and their file name row comes before the title
                // row.
                renameFileName = Elnolin.Sdk.Resources.Strings.IDS_FILE_NAME;
                AddItemInfo(ItemsInfo, Strings.IDS_FILE_NAME, item.FileName);
                title = Elnolin.Sdk.Resources.Strings.IDS_EPISODE_TITLE;
            }

            if (selectedItemViewModel == null)
            {
                return false;
            }

            // Null Metadata shows an empty title. The matching entry edits Metadata.EditingName
            // through a command.
            AddItemInfo(ItemsInfo, title, selectedItemViewModel.Metadata != null ? selectedItemViewModel.Metadata.Name : string.Empty);
            editableProperties.Add(new EditableItem()
            {
                PropertyName = title,
                ChangePropertyCommand = new GenericCommand()
                {
                    CanExecuteCallback = parameter => true,
                    ExecuteCallback = parameter =>
                    {
                        var newParameter = parameter as MediaItemInfo;
                        if (newParameter == null)
                        {
                            return;
                        }

                        // Like the title row above, this tolerates null Metadata, and then the
                        // edit is not applied.
                        if (selectedItemViewModel.Metadata == null)
                        {
                            return;
                        }

                        selectedItemViewModel.Metadata.EditingName = newParameter.NewFileName;
                        LiveGuideHelper.Instance.Select(2, 5, 21, 0, 6, 0, title, string.Empty);
                    }
                }
            });

            // Only the show view adds the original title row, taken from Metadata.DisplayName.
            if (mediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.TVShowView")
            {
                AddItemInfo(ItemsInfo, Strings.IDS_FILE_ORIGINAL_TITLE, selectedItemViewModel.Metadata != null ? selectedItemViewModel.Metadata.DisplayName : string.Empty);
            }
            
            if (mediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.EpisodeView")
            {
                if (item.MimeType != null)
                {
                    AddItemInfo(ItemsInfo, Strings.IDS_FILE_TYPE, item.MimeType.Substring(item.MimeType.IndexOf("/", StringComparison.Ordinal) + 1).ToUpperInvariant());
                }

                AddItemInfo(ItemsInfo, Strings.IDS_FILE_SIZE, FormatValueHelper.FormatFileSize(item.FileSize));
                var episode = item as EpisodeItemViewModel;
                // Null Metadata or an empty DateReleased shows the unknown text.
                AddItemInfo(ItemsInfo, Strings.IDS_RELEASED_DATE, (episode.Metadata == null || episode.Metadata.DateReleased.IsNullOrEmpty()) ? Strings.IDS_UNKNOWN : episode.Metadata.DateReleased);
                editableProperties.Add(new EditableItem()
                {
                    PropertyName = Strings.IDS_RELEASED_DATE,
                    FallbackText = Strings.IDS_UNKNOWN,
                    IsShowCalendar = true,
                    CanEdit = false,
                    ChangePropertyCommand = new GenericCommand()
                    {
                        CanExecuteCallback = parameter => true,
                        ExecuteCallback = parameter =>
                        {
                            var newParameter = parameter as MediaItemInfo;
                            if (newParameter == null)
                            {
                                return;
                            }

                            episode.Metadata.EditingDateReleased = newParameter.NewFileName;
                            LiveGuideHelper.Instance.Select(2, 5, 21, 0, 6, 0, "Date released", string.Empty);
                        }
                    }
                });

                GetItemResolution(item, StreamTypeVideo);

                var duration = (string)new DurationToStringConverter().Convert(item.Duration, null, null, CultureInfo.CurrentCulture);
                if (!string.IsNullOrEmpty(duration) && duration.Length > 0)
                {
                    AddItemInfo(ItemsInfo, Strings.IDS_DURATION, duration);
                }

                // Episodes always show the original URI string as the location, without the scheme
                // handling used for photos and videos.
                AddItemInfo(ItemsInfo, Strings.IDS_STORAGE_LOCATION, item.Uri.OriginalString);
                openFilePath = Strings.IDS_STORAGE_LOCATION;
            }
            else
            {
                // Show and season totals count only the EpisodeItemViewModel entries of
                // mediaItems; others add 0. For example, episodes of 700 and 300 bytes plus one
                // other item give 1000 when totalSize starts at 0.
                foreach (var pi in mediaItems)
                {
                    var episodeItemViewModel = pi as EpisodeItemViewModel;
                    totalSize += episodeItemViewModel != null ? episodeItemViewModel.FileSize : 0;
                }

                AddItemInfo(ItemsInfo, Strings.IDS_TOTAL_SIZE, FormatValueHelper.FormatFileSize(totalSize));
                // Null Metadata or a null Year shows as empty text. The editable year writes
                // NewFileName into Metadata.EditingYear.
                AddItemInfo(ItemsInfo, Strings.IDS_YEAR, (selectedItemViewModel.Metadata == null || selectedItemViewModel.Metadata.Year == null) ? string.Empty : selectedItemViewModel.Metadata.Year);
                editableProperties.Add(new EditableItem()
                {
                    PropertyName = Strings.IDS_YEAR,
                    Converter = new NumberConverter(),
                    IsNumberOnly = true,
                    FallbackText = Strings.IDS_UNKNOWN,
                    ChangePropertyCommand = new GenericCommand()
                    {
                        CanExecuteCallback = parameter => true,
                        ExecuteCallback = parameter =>
                        {
                            var newParameter = parameter as MediaItemInfo;
                            if (newParameter == null)
                            {
                                return;
                            }

                            selectedItemViewModel.Metadata.EditingYear = newParameter.NewFileName;
                        }
                    }
                });
            }

            // For a season, the rating comes from the first selected show rather than from the
            // season itself. The season's own metadata is used only when no show is selected.
            var TVShowMetadata = selectedItemViewModel.Metadata;

            if (mediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.SeasonView")
            {
                var TVShowItem = TVShowViewModel.SelectedTVShows.FirstOrDefault();
                if (TVShowItem != null)
                {
                    TVShowMetadata = TVShowItem.Metadata;
                }
            }

            // Null metadata or an unparsable MovieRating gives a displayed rating of 0.
            var averageMovieRating = 0.0;
            if (TVShowMetadata != null)
            {
                double.TryParse(TVShowMetadata.MovieRating, out averageMovieRating);
            }

            Rating = averageMovieRating;
            // Uses the same parse, round or restore handling as the movie rating command, applied
            // to the TVShowMetadata captured at inspection time.
            ChangeRatingCommand = new GenericCommand()
            {
                CanExecuteCallback = parameter => true,
                ExecuteCallback = parameter =>
                {
                    var newParameter = parameter as MediaItemInfo;
                    if (newParameter == null)
                    {
                        return;
                    }

                    var result = 0.0;
                    if (double.TryParse(newParameter.NewFileName, out result))
                    {
                        TVShowMetadata.EditingMovieRating = Math.Round(result, 1).ToString(CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        var oldMovieRating = TVShowMetadata.MovieRating;
                        TVShowMetadata.MovieRating = "";
                        TVShowMetadata.EditingMovieRating = oldMovieRating;
                    }

                    LiveGuideHelper.Instance.Select(2, 5, 14, 0, 6, 0, "Rating", string.Empty);
                }
            };

            return true;
        }

        /// <summary>
        /// Summarizes several selected shows, seasons or episodes with a count row, total episode
        /// size, a year or year range, and an average rating. Ratings are summed into the
        /// averageMovieRating field for each selected entry; in season view the first selected
        /// show's rating is used every time. The sum is divided by mediaItemsCount, so an
        /// unparsable rating adds nothing but still counts. For example, 8.0, 7.0 and an unparsable
        /// rating give 15.0 / 3 = 5.0.
        /// </summary>
        private bool InspectTVShows()
        {
            var minYear = string.Empty;
            var maxYear = string.Empty;

            var mediaItemViewMode = string.Empty;
            ITVShowBrowsingViewModel TVShowViewModel = null;
            IEnumerable tvShowItemViewModels = null;
            Application.Current.Dispatcher.Invoke(() =>
            {
                TVShowViewModel = GetTVShowBrowsingViewModel();
                if (TVShowViewModel != null)
                {
                    mediaItemViewMode = TVShowViewModel.MediaItemViewMode;
                }
            });
            // The count row uses mediaItemsCount with a single-space value, and the selection list
            // captured here is what the rating command iterates later.
            if (TVShowViewModel != null && mediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.TVShowView")
            {
                tvShowItemViewModels = TVShowViewModel.SelectedTVShows;
                AddItemInfo(ItemsInfo,
                    string.Format(CultureInfo.CurrentCulture, Strings.IDS_TV_SHOWS_SELECTED, mediaItemsCount),
                    " ");
            }
            else if (TVShowViewModel != null && mediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.SeasonView")
            {
                tvShowItemViewModels = TVShowViewModel.SelectedSeasons;
                AddItemInfo(ItemsInfo,
                    string.Format(CultureInfo.CurrentCulture, Strings.IDS_SEASONS_SELECTED, mediaItemsCount),
                    " ");
            }
            else if (TVShowViewModel != null && mediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.EpisodeView")
            {
                tvShowItemViewModels = TVShowViewModel.SelectedEpisodes;
                AddItemInfo(ItemsInfo,
                    string.Format(CultureInfo.CurrentCulture, Strings.IDS_EPISODES_SELECTED, mediaItemsCount),
                    " ");
            }

            // Size comes from mediaItems, not from the view model selection, and only
            // EpisodeItemViewModel entries add to it.
            foreach (var mediaItem in mediaItems)
            {
                var episodeItemViewModel = mediaItem as EpisodeItemViewModel;
                totalSize += episodeItemViewModel != null ? episodeItemViewModel.FileSize : 0;
            }

            foreach (var tvShowItemViewModel in tvShowItemViewModels)
            {
                var item = tvShowItemViewModel as ITVShowItemViewModel;
                if (item != null)
                {
                    var TVShowMetadata = item.Metadata;
                    if (mediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.SeasonView")
                    {
                        var TVShowItem = TVShowViewModel.SelectedTVShows.FirstOrDefault();
                        if (TVShowItem != null)
                        {
                            TVShowMetadata = TVShowItem.Metadata;
                        }
                    }
                    var averageMovieRating = 0.0;
                    if (TVShowMetadata != null && double.TryParse(TVShowMetadata.MovieRating, out averageMovieRating))
                    {
                        this.averageMovieRating += averageMovieRating;
                    }

                    // Years are compared as strings with an ordinal comparison. For 2003, 1998 and
                    // 2010, minYear ends as 1998 and maxYear as 2010, shown later as "1998-2010".
                    // Empty years are skipped; when no entry has a year both stay empty and an
                    // empty year row is added.
                    if (item.Metadata != null && !string.IsNullOrEmpty(item.Metadata.Year))
                    {
                        if (minYear.IsNullOrEmpty() || string.Compare(item.Metadata.Year, minYear, StringComparison.OrdinalIgnoreCase) < 0)
                        {
                            minYear = item.Metadata.Year;
                        }

                        if (maxYear.IsNullOrEmpty() || string.Compare(item.Metadata.Year, maxYear, StringComparison.OrdinalIgnoreCase) > 0)
                        {
                            maxYear = item.Metadata.Year;
                        }
                    }
                }
            }

            // An entry with null label and value goes between the count row and the totals, as in
            // the other multi-item summaries.
            AddItemInfo(ItemsInfo, null, null);
            AddItemInfo(ItemsInfo, Strings.IDS_TOTAL_SIZE, FormatValueHelper.FormatFileSize(totalSize));
            // Episode view shows no year row.
            if (mediaItemViewMode != "MediaHub.MediaItemViewMode.Movie.EpisodeView")
            {
                if (minYear == maxYear)
                {
                    AddItemInfo(ItemsInfo, Strings.IDS_YEAR, minYear);
                }
                else
                {
                    AddItemInfo(ItemsInfo, Strings.IDS_YEAR, string.Format(CultureInfo.CurrentCulture, "{0}-{1}", minYear, maxYear));
                }
            }

            Rating = Math.Round(averageMovieRating / mediaItemsCount, 1);
            // In season view a new rating is written only to the first selected show's metadata.
            // In the other views it is applied to every entry of the captured selection list. Each
            // write uses the same parse, round to one decimal, or clear-and-restore steps as the
            // single-item commands.
            ChangeRatingCommand = new GenericCommand()
            {
                CanExecuteCallback = parameter => true,
                ExecuteCallback = parameter =>
                {
                    var newParameter = parameter as MediaItemInfo;
                    if (newParameter == null)
                    {
                        return;
                    }

                    if (mediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.SeasonView")
                    {
                        var TVShowItem = TVShowViewModel.SelectedTVShows.FirstOrDefault();
                        if (TVShowItem != null)
                        {
                            var result = 0.0;
                            if (double.TryParse(newParameter.NewFileName, out result))
                            {
                                TVShowItem.Metadata.EditingMovieRating = Math.Round(result, 1).ToString(CultureInfo.CurrentCulture);
                            }
                            else
                            {
                                var oldMovieRating = TVShowItem.Metadata.MovieRating;
                                TVShowItem.Metadata.MovieRating = "";
                                TVShowItem.Metadata.EditingMovieRating = oldMovieRating;
                            }
                        }
                    }
                    else
                    {
                        foreach (var item in tvShowItemViewModels)
                        {
                            var result = 0.0;
                            if (double.TryParse(newParameter.NewFileName, out result))
                            {
                                (item as ITVShowItemViewModel).Metadata.EditingMovieRating = Math.Round(result, 1).ToString(CultureInfo.CurrentCulture);
                            }
                            else
                            {
                                var oldMovieRating = (item as ITVShowItemViewModel).Metadata.MovieRating;
                                (item as ITVShowItemViewModel).Metadata.MovieRating = "";
                                (item as ITVShowItemViewModel).Metadata.EditingMovieRating = oldMovieRating;
                            }
                        }
                    }

                    LiveGuideHelper.Instance.Select(2, 5, 14, 0, 6, 0, "Rating", string.Empty);
                }
            };

            return true;
        }

        /// <summary>
        /// Summarizes several pictures and videos. Per-kind counts choose one of eight localized
        /// summary formats, ratings and sizes are summed, and creation times form a date range that
        /// is shown only when the first item is a file.
        /// </summary>
        private bool InspectPhotosAndVideos()
        {
            var firstPath = mediaItems.First().Uri.OriginalString;

            foreach (var item in mediaItems)
            {
                totalSize += item.FileSize;
                averageRating += item.Rating;
                photosCount += item.MediaKind == MediaKind.Picture ? 1 : 0;
                videosCount += item.MediaKind == MediaKind.Video ? 1 : 0;

                DateTime currentItemCreated = item.ItemCreationTime;

                // When the first item's path starts with WPD, creation times below the
                // minimum-date cutoff are left out of the range; for any other source every
                // creation time counts.
                if (!(currentItemCreated < new DateTime(1900, 1, 1) && firstPath.StartsWith("WPD", StringComparison.OrdinalIgnoreCase)))
                {
                    startDate = startDate > currentItemCreated ? currentItemCreated : startDate;
                    endDate = endDate < currentItemCreated ? currentItemCreated : endDate;
                }
            }

            // The plain mean, with no rounding: ratings 5, 3 and 0 give 8 / 3 = 2.666….
            rating = (double)averageRating / (double)mediaItemsCount;

            var selectedItemsString = string.Empty;
            // For example, 1 photo with 3 videos picks the single-photo, plural-videos format, and
            // 4 photos with no videos picks the plural-photos format. If neither count is
            // positive, the summary label stays empty.
            if (photosCount > 0 && videosCount > 0)
            {
                if (photosCount == 1 && videosCount == 1)
                {
                    selectedItemsString = string.Format(CultureInfo.CurrentCulture, Strings.IDS_PHOTO_VIDEO_SELECTED, photosCount, videosCount);
                }
                else if (photosCount == 1)
                {
                    selectedItemsString = string.Format(CultureInfo.CurrentCulture, Strings.IDS_PHOTO_VIDEOS_SELECTED, photosCount, videosCount);
                }
                else if (videosCount == 1)
                {
                    selectedItemsString = string.Format(CultureInfo.CurrentCulture, Strings.IDS_PHOTOS_VIDEO_SELECTED, photosCount, videosCount);
                }
                else
                {
                    selectedItemsString = string.Format(CultureInfo.CurrentCulture, Strings.IDS_PHOTOS_VIDEOS_SELECTED, photosCount, videosCount);
                }
            }
            else if (photosCount > 0)
            {
                if (photosCount == 1)
                {
                    selectedItemsString = string.Format(CultureInfo.CurrentCulture, Strings.IDS_PHOTO_SELECTED, photosCount);
                }
                else
                {
                    selectedItemsString = string.Format(CultureInfo.CurrentCulture, Strings.IDS_PHOTOS_SELECTED, photosCount);
                }
            }
            else if (videosCount > 0)
            {
                if (videosCount == 1)
                {
                    selectedItemsString = string.Format(CultureInfo.CurrentCulture, Strings.IDS_VIDEO_SELECTED, videosCount);
                }
                else
                {
                    selectedItemsString = string.Format(CultureInfo.CurrentCulture, Strings.IDS_VIDEOS_SELECTED, videosCount);
                }
            }
            AddItemInfo(ItemsInfo, selectedItemsString, " ");
            AddItemInfo(ItemsInfo, null, null);
            AddItemInfo(ItemsInfo, Strings.IDS_TOTAL_SIZE, FormatValueHelper.FormatFileSize(totalSize));
            if (mediaItems.First().Uri.IsFile)
            {
                // Less than a day between the earliest and latest times shows one short date, and
                // a wider span shows "start - end". If no time was accepted the span is negative,
                // but startDate is still MaxValue, so neither row is added.
                if ((endDate - startDate).TotalDays < 1 && startDate != DateTime.MaxValue)
                {
                    AddItemInfo(ItemsInfo, Strings.IDS_TAKEN_DATE, startDate.ToShortDateString());
                }
                else if (startDate != DateTime.MaxValue && endDate != DateTime.MinValue)
                {
                    AddItemInfo(ItemsInfo, Strings.IDS_TAKEN_DATE, startDate.ToShortDateString() + " - " + endDate.ToShortDateString());
                }
            }

            return true;
        }

        /// <summary>
        /// Summarizes several movies. Inspect chooses this path from the first item alone, and the
        /// foreach casts every item to MovieItemViewModel, so a non-movie entry throws there;
        /// Inspect traces that and returns false. Rows are a count, total size and a year or year
        /// range as in InspectTVShows. The rating is the rounded sum of parsable movie ratings
        /// divided by mediaItemsCount.
        /// </summary>
        private bool InspectMovies()
        {
            var minYear = string.Empty;
            var maxYear = string.Empty;

            foreach (MovieItemViewModel item in mediaItems)
            {
                var averageMovieRating = 0.0;
                if (double.TryParse(item.MovieRating, out averageMovieRating))
                {
                    this.averageMovieRating += averageMovieRating;
                }

                totalSize += item.FileSize;
                if (!string.IsNullOrEmpty(item.Year))
                {
                    if (minYear.IsNullOrEmpty() || string.Compare(item.Year, minYear, StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        minYear = item.Year;
                    }

                    if (maxYear.IsNullOrEmpty() || string.Compare(item.Year, maxYear, StringComparison.OrdinalIgnoreCase) > 0)
                    {
                        maxYear = item.Year;
                    }
                }

                averageRating += item.Rating;
            }

            AddItemInfo(ItemsInfo, string.Format(CultureInfo.CurrentCulture, Strings.IDS_MOVIES_SELECTED, mediaItemsCount), " ");
            AddItemInfo(ItemsInfo, null, null);
            AddItemInfo(ItemsInfo, Strings.IDS_TOTAL_SIZE, FormatValueHelper.FormatFileSize(totalSize));
            if (minYear == maxYear)
            {
                AddItemInfo(ItemsInfo, Strings.IDS_YEAR, minYear);
            }
            else
            {
                AddItemInfo(ItemsInfo, Strings.IDS_YEAR, string.Format(CultureInfo.CurrentCulture, "{0}-{1}", minYear, maxYear));
            }

            // For example, ratings of 7.5 and 8.0 over two movies give Math.Round(15.5 / 2, 1) =
            // 7.8.
            Rating = Math.Round(averageMovieRating / mediaItemsCount, 1);
            // A new rating is applied to every selected movie. mediaItems is enumerated again when
            // the command runs, not when it is built.
            ChangeRatingCommand = new GenericCommand()
            {
                CanExecuteCallback = parameter => true,
                ExecuteCallback = parameter =>
                {
                    var newParameter = parameter as MediaItemInfo;
                    if (newParameter == null)
                    {
                        return;
                    }

                    foreach (MovieItemViewModel item in mediaItems)
                    {
                        var result = 0.0;
                        if (double.TryParse(newParameter.NewFileName, out result))
                        {
                            item.EditingMovieRating = Math.Round(result, 1).ToString(CultureInfo.CurrentCulture);
                        }
                        else
                        {
                            var oldMovieRating = item.MovieRating;
                            item.MovieRating = "";
                            item.EditingMovieRating = oldMovieRating;
                        }
                    }

                    LiveGuideHelper.Instance.Select(2, 5, 14, 0, 5, 0, "Rating", string.Empty);
                }
            };

            return true;
        }

        /// <summary>
        /// Returns the current view model when it is a TV show browsing view model, or the
        /// ItemsView of a current view model implementing ITVShowBrowsing, and null otherwise.
        /// Every call site in this class runs it inside Dispatcher.Invoke, because it reads the
        /// main view model from the composition container.
        /// </summary>
        private ITVShowBrowsingViewModel GetTVShowBrowsingViewModel()
        {
            ITVShowBrowsingViewModel TVShowViewModel = null;
            var mainViewModel = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
            if (mainViewModel != null)
            {
                TVShowViewModel = mainViewModel.CurrentViewModel as ITVShowBrowsingViewModel;
                if (TVShowViewModel == null && mainViewModel.CurrentViewModel as ITVShowBrowsing != null)
                {
                    TVShowViewModel = (mainViewModel.CurrentViewModel as ITVShowBrowsing).ItemsView;
                }
            }

            return TVShowViewModel;
        }
    }
}
