/*
 * Browses media library files as a date-ordered, grouped view and keeps that view current.
 * CreateCollectionView builds a GroupingCollectionView and, on the library adapter's thread,
 * chains BaseQuery, BaseFilter and an optional SearchFilter into two queries split at a start
 * date, which the view then populates. While the view model is inactive, the request is only
 * stored and is replayed on activation. Library file changes either patch the view in place or
 * schedule an item count, while setting, device, search and external changes rebuild it through
 * RefreshView. Selection is copied from the view, and a 100 ms timer merges bursts of changes into
 * one SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data.Entity.Core.Objects;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.GroupingList;
using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Derived classes supply MediaKinds and DefaultStartDateForCollectionView and may override the
    /// virtual hooks. The base owns the collection view's lifecycle, the event subscriptions made
    /// in the constructor, and the selection state it exposes through ISelectionProvider and
    /// IDragSource.
    /// </summary>
    public abstract class TimelineBrowsingViewModelBase : MainViewModelBase, IItemInfoSupportingViewModel, ISelectionProvider, IDragSource, IDropTargetExtension, IDropTarget
    {
        /// <summary>
        /// Assigning a new view runs CollectionView_Changed, which cancels and detaches the old
        /// view and attaches the new one; moving the handlers depends on going through this
        /// property.
        /// </summary>
        public static readonly DependencyProperty CollectionViewProperty = DependencyProperty.Register("CollectionView", typeof(GroupingCollectionView), typeof(TimelineBrowsingViewModelBase), new UIPropertyMetadata(delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((TimelineBrowsingViewModelBase)sender).CollectionView_Changed((GroupingCollectionView)e.OldValue, (GroupingCollectionView)e.NewValue);
        }));
        public static readonly DependencyProperty IsItemInfoVisibleProperty = DependencyProperty.Register("IsItemInfoVisible", typeof(bool), typeof(TimelineBrowsingViewModelBase));
        public static readonly DependencyProperty IsLimitedFunctionalityProperty = DependencyProperty.Register("IsLimitedFunctionality", typeof(bool), typeof(TimelineBrowsingViewModelBase));
        /// <summary>
        /// Holds the group of the collection view's TopItem and is written only from
        /// CollectionView_PropertyChanged.
        /// </summary>
        public static readonly DependencyProperty TopGroupProperty = DependencyProperty.Register("TopGroup", typeof(Group), typeof(TimelineBrowsingViewModelBase));
        /// <summary>
        /// Merges selection and collection changes: each change restarts it, and OnSelectionChanged
        /// runs only after 100 ms pass with no further restart.
        /// </summary>
        private readonly DispatcherTimer selectionChangedTimer;

        /// <summary>
        /// Starts as EmptyItemsList so the selection properties can be read before any collection
        /// view exists; each selection change replaces the whole list instead of editing it.
        /// </summary>
        private IList<IUIMediaItem> selectedItems = EmptyItemsList;

        /// <summary>
        /// Becomes true on the adapter's thread once Populate has received the queries. It is
        /// cleared when a new view is requested or a population ends canceled, and it decides
        /// whether activation rebuilds and whether file changes patch the view.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// Description and start date from the last CreateCollectionView call made while inactive;
        /// activation, indexed-folder changes and RefreshView without a view pass them back in.
        /// </summary>
        private OrderedGroupDescription orderGroupDescription;

        private DateTime queryStartDate;

        /// <summary>
        /// Backing value for ItemsCount, set asynchronously by QueryItemCount. It counts BaseFilter
        /// results only, so an active search does not reduce it.
        /// </summary>
        private int itemsCount;

        /// <summary>
        /// One-shot timer for the count query. While it is non-null, a count is already pending and
        /// further StartTimerForQueryCount calls do nothing.
        /// </summary>
        private DispatcherTimer countTimer;

        /// <summary>
        /// When set, BaseFilter keeps only items whose drive name starts with this URI's
        /// AbsoluteUri.
        /// </summary>
        private Uri deviceUri;

        /// <summary>
        /// Resolved from the composition container when the field is initialized. Its
        /// HideOfflineFiles value seeds the local flag, and its PropertyChanged event keeps that
        /// flag in step.
        /// </summary>
        private readonly ICoreSettings coreSettings = CompositionHelper.Default.Container.GetExportedValue<ICoreSettings>();
        /// <summary>
        /// BaseFilter compares the ToString form of each kind with a file's MediaKindString.
        /// </summary>
        protected abstract IEnumerable<MediaKind> MediaKinds { get; }
        /// <summary>
        /// Start date RefreshView uses when the view's top item is not an IMediaItem.
        /// </summary>
        protected abstract DateTime DefaultStartDateForCollectionView { get; }

        /// <summary>
        /// Set only for a population that finished without being canceled, and cleared at the start
        /// of every CreateCollectionView.
        /// </summary>
        protected bool IsPopulationFinished { get; private set; }

        /// <summary>
        /// Names of changed properties that make libraryAdapter_FilesChanged re-read a modified
        /// file; edits to any other property are ignored, except a StateInternal change that flips
        /// the removed flag.
        /// </summary>
        private readonly string[] careFileProperties = new[]
        {
            "ItemCreationTime",
            "FileName",
            "IsHidden"
        };
        /// <summary>
        /// The empty delegate lets the event be raised without a null check; subscribers attach
        /// through the explicit ISelectionProvider.SelectionChanged accessors.
        /// </summary>
        private event EventHandler selectionChanged = delegate { };

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected TimelineBrowsingViewModelBase()
        {
            // In design mode no timer or subscription is created, so selectionChangedTimer stays
            // null.
            if (Application.Current.IsInDesignMode())
                return;

            // Created disabled and bound to this object's Dispatcher, so its tick runs on the UI
            // thread; the selection and collection handlers start it by restarting it.
            selectionChangedTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(100), DispatcherPriority.Background, selectionChangedTimer_Tick, Dispatcher) { IsEnabled = false };
            LibraryAdapter.FilesChanged += libraryAdapter_FilesChanged;
            coreSettings.PropertyChanged += CoreSettings_PropertyChanged;
            // Copied before any query runs so BaseFilter sees the current setting from the first
            // population on.
            HideOfflineFiles = coreSettings.HideOfflineFiles;
            LibraryAdapter.DeviceChanged += LibraryAdapter_DeviceChanged;
            SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate += SmmNotificationHandler_ExternalMediaLibraryUpdate;
            Application.Current.MainWindow.Closing += MainWindow_Closing;
            MediaLibraries.LocalLibrary.IndexedFoldersChanged += LibraryAdapter_IndexedFoldersChanged;

        }

        /// <summary>
        /// Cancels only a view that is still populating; a view that is already canceled is left
        /// alone.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            if(CollectionView != null && !CollectionView.IsPopulationCanceled)
                CollectionView.IsPopulationCanceled = true;
        }

        /// <summary>
        /// Derived classes can return false to keep activation from starting the first population.
        /// </summary>
        protected virtual bool CanCreateCollection => true;
        public bool IsFolderBrowsingMode { get; set; }
        public string CurrentFolderPath { get; set; }
        public string FolderName { get; set; }
        public long DriveId { get; set; }

        protected override void OnActivated()
        {
            // The first population waits for activation. It runs only if no query has been handed
            // over yet, the derived class allows it, and no population has finished; it uses the
            // description and start date stored while inactive. BeginInvoke starts it after
            // activation completes instead of inside it.
            if (!isInitialized && CanCreateCollection && !IsPopulationFinished)
            {
                Dispatcher.BeginInvoke(new Action(() => CreateCollectionView(orderGroupDescription, queryStartDate)));
            }

            base.OnActivated();
        }
        private void LibraryAdapter_IndexedFoldersChanged(object sender, IndexedFoldersChangedEventArgs e)
        {
            // Reacts when any indexed folder changed, or when a folder that scans video was added
            // or removed. Only a video view rebuilds, using the stored description and start date,
            // and it asks for a count after one second unless one is already pending.
            if ((e.Result.ChangedFolders.Any() || e.Result.NewFolders.Any(item => item.ScannedMediaKindsStrings.Contains("video"))
              || e.Result.RemovedFolders.Any(item => item.ScannedMediaKindsStrings.Contains("video"))))
            {
                if (ContentType == "ContentType.Video")
                {
                    Dispatcher.BeginInvoke(new Action(() => CreateCollectionView(orderGroupDescription, queryStartDate)));
                    StartTimerForQueryCount(1);
                }
            }
        }
        /// <summary>
        /// If the canceled view reports PopulationFinished, isInitialized goes back to false, and
        /// because IsPopulationFinished is still false, the next activation starts a fresh
        /// population.
        /// </summary>
        protected override void OnDeactivated()
        {
            base.OnDeactivated();

            // cancel population, if not finished.
            if (CollectionView != null && !IsPopulationFinished)
                CollectionView.IsPopulationCanceled = true;
        }

        /// <summary>
        /// When active, this replaces the collection view and fills it from the library on the
        /// adapter's thread; when inactive, it only records the description and start date for
        /// OnActivated. Both paths first reset the finished and initialized flags.
        /// </summary>
        protected void CreateCollectionView(OrderedGroupDescription description, DateTime startDate)
        {
            // set the Findished flag regardless the Activiation state
            IsPopulationFinished = false;
            // Cleared before the new view exists, so file changes that arrive during the rebuild
            // schedule a count instead of patching a view that is still being filled.
            isInitialized = false;
            if(IsActive)
            {
                IsLoading = true;

                // Setting the property runs CollectionView_Changed, which cancels and detaches the
                // previous view before this one is populated.
                CollectionView = new GroupingCollectionView(description);
                // Captured in a local so the adapter callback fills this view even if the property
                // is replaced before the callback runs.
                var collectionView = CollectionView;
                LibraryAdapter.BeginInvoke((MediaLibrary mediaLibrary) =>
                {
                    Entities entities = mediaLibrary.Entities;
                    // Both date-split queries come from one filtered query, so the same media
                    // kind, offline, device and search rules apply on each side of the start date.
                    var itemsQuery = ApplyFilters(mediaLibrary, BaseQuery(entities, false));

                    // ForwardQuery yields items at or after startDate, oldest first, and
                    // BackwardQuery yields items before startDate, newest first, so each variable
                    // holds the opposite of what its name says; Populate receives the later-items
                    // query first, so the group of the start date is loaded first and becomes the
                    // top group. Swapping either the calls or the arguments changes which side of
                    // the start date is loaded first.
                    var queryBackStart = ForwardQuery(startDate, itemsQuery);
                    var queryForwardStart = BackwardQuery(startDate, itemsQuery);


                    collectionView.Populate(queryBackStart, queryForwardStart);

                    
                    isInitialized = true;

                    // Background priority lets pending UI work run first. OnQueryFinished clears
                    // IsLoading and announces IsQueryRunning and ItemsCount.
                    Dispatcher.BeginInvoke( DispatcherPriority.Background, new Action(OnQueryFinished));
                });     
            }
            else
            {
                orderGroupDescription = description;
                queryStartDate = startDate;
            }
        }

        /// <summary>
        /// Mirrors IsLoading and has no setter, so OnQueryFinished raises its change notification
        /// by name.
        /// </summary>
        public bool IsQueryRunning => IsLoading;

        protected virtual void OnQueryFinished()
        {
            IsLoading = false;
            ReportPropertyChanged("IsQueryRunning");
            ReportPropertyChanged("ItemsCount");
        }

        /// <summary>
        /// The library's files as item view models, one per file, with the columns that filters,
        /// sorting and the views read (location from the file's folder and drive). The library has
        /// no album results to put in place of their files, so
        /// <paramref name="replaceFileWithAlbumResult"/> changes nothing.
        /// </summary>
        public static IQueryable<LibraryItemViewModel> BaseQuery(Entities entities, bool replaceFileWithAlbumResult = false)
        {
            if (entities == null)
                throw new ArgumentNullException("entities");

            // Inner joins: a file whose folder or drive row is missing is left out.
            return from file in entities.File
                   join folder in entities.Folder on file.FKFolder equals folder.PKFolder
                   join drive in entities.Drive on folder.FKDrive equals drive.PKDrive
                   select new LibraryItemViewModel
                   {
                       // Nulls are replaced in the projection: a missing latitude or longitude
                       // becomes double.MinValue, a null hidden flag becomes false, and a null
                       // state becomes 0. Offline and removed are bit tests, for example
                       // FileAttributes with the Offline bit set gives IsFileOffline true.
                       FileKey = file.PKFile,
                       RawFileName = file.FileName,
                       RawFolderName = folder.FolderName,
                       RawDriveName = drive.DriveName,
                       Extension = file.Extension,
                       FileSize = file.FileSize,
                       FileCreationTime = file.FileCreationTime,
                       FileModificationTime = file.FileModificationTime,
                       MediaKindString = file.MediaKindString,
                       MimeType = file.MimeType,
                       EventName = file.EventName,
                       ItemImportTime = file.ItemImportTime,
                       ItemCreationTime = file.ItemCreationTime,
                       Title = file.Title,
                       Album = file.Album,
                       Artist = file.Artist,
                       AlbumArtist = file.AlbumArtist,
                       Genre = file.Genre,
                       Comment = file.Comment,
                       Rating = file.Rating,
                       TrackNumber = file.TrackNumber,
                       DiskNumber = file.DiskNumber,
                       ProductionYear = file.ProductionYear,
                       RawDuration = file.Duration,
                       Width = file.Width,
                       Height = file.Height,
                       AspectRatio = (float)file.AspectRatio,
                       Latitude = file.Latitude ?? double.MinValue,
                       Longitude = file.Longitude ?? double.MinValue,
                       City = file.City,
                       Country = file.Country,
                       CountryCode = file.CountryCode,
                       Copyright = file.Copyright,
                       Creator = file.Creator,
                       FileAttributes = file.FileAttributes,
                       IsFileOffline = (file.FileAttributes & (int)System.IO.FileAttributes.Offline) != 0,
                       IsFileRemoved = ((file.StateInternal ?? 0) & (int)FileStates.IsRemoved) != 0,
                       IsHidden = file.IsHidden ?? false,
                       IsMarked = file.IsEdited != 0,
                       PostProcessingRotation = file.PostProcessingRotation,
                       ThumbnailState = (ThumbnailState)file.ThumbnailStateInternal,
                       LastPlayedTime = file.LastPlayedTime,
                   };
        }

        /// <summary>
        /// BaseFilter always applies, and SearchFilter applies only for a non-empty SearchQuery.
        /// The query text is read once, so the check and the filter use the same value.
        /// </summary>
        protected IQueryable<LibraryItemViewModel> ApplyFilters(MediaLibrary mediaLibrary, IQueryable<LibraryItemViewModel> items)
        {
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");
            if (items == null)
                throw new ArgumentNullException("items");

            items = BaseFilter(mediaLibrary, items);
            
            string searchQuery = SearchQuery;
            if (!string.IsNullOrEmpty(searchQuery))
            {
                return SearchFilter(mediaLibrary.Entities, items, searchQuery);
            }

            return items;
        }

        /// <summary>
        /// Keeps items whose kind is in MediaKinds, drops offline files when HideOfflineFiles is
        /// set, and narrows to the device's drive when DeviceUri is set; each step adds a Where to
        /// the query.
        /// </summary>
        protected virtual IQueryable<LibraryItemViewModel> BaseFilter(MediaLibrary mediaLibrary, IQueryable<LibraryItemViewModel> items)
        {
            // An empty MediaKinds leaves no item in the query.
            var mediaKindStrings = MediaKinds.Select(item => item.ToString()).ToArray();
            items = items.Where(item => mediaKindStrings.Contains(item.MediaKindString));

            if (this.HideOfflineFiles)
            {
                items = items.Where(item => !item.IsFileOffline);
            }

            // Read into a local so the query captures one value. Setting DeviceUri also forces
            // HideOfflineFiles on, so a device view never shows offline files.
            var uri = this.DeviceUri;
            if (uri != null)
            {
                items = items.Where(item => item.RawDriveName.StartsWith(uri.AbsoluteUri));
            }

            return items;
        }

        /// <summary>
        /// An item matches when the text appears in its file name or title, or its key is among the
        /// files linked to a matching place, tag, person or scene tag. For all-digit text, it also
        /// matches when the item was created in the year, month or day that the text encodes.
        /// </summary>
        protected virtual IQueryable<LibraryItemViewModel> SearchFilter(Entities entities, IQueryable<LibraryItemViewModel> items, string searchText)
        {
            if (entities == null)
                throw new ArgumentNullException("entities");
            if (items == null)
                throw new ArgumentNullException("items");
            if (searchText == null)
                throw new ArgumentNullException("searchText");

            // The place, tag and scene tag lookups run now and return key lists; the person lookup
            // stays a query and is merged into the final one.
            IEnumerable<long> placesQuery = SearchPlaceQuery(entities, searchText);
            IEnumerable<long> tagsSubQuery = SearchTagQuery(entities, searchText);
            IQueryable<long> personsSubQuery = SearchPersonQuery(entities, searchText);
            IEnumerable<long> sceneTagSubQuery = SearchSceneTagQuery(entities, searchText);

            List<long> dateQuery = new List<long>();
            // Only all-digit text of 4 to 8 characters is tried as a date. SearchDateQuery handles
            // lengths 4, 6 and 8, so 5 or 7 digits give no date keys, and 3 digits skip this step.
            if (Regex.IsMatch(searchText, "^[0-9]{4,8}$"))
            {
                 // ToList runs the date query now, against items that are already filtered.
                 dateQuery = SearchDateQuery(items, searchText).ToList();
            }

            // For an Entity Framework ObjectQuery, Contains is translated and matched by the
            // store. Other sequences are matched in memory with IndexOf and
            // CurrentCultureIgnoreCase.
            if (items is System.Data.Entity.Core.Objects.ObjectQuery)
            {
                return items.Where(item => item.RawFileName.Contains(searchText) || item.Title.Contains(searchText) || placesQuery.Contains(item.FileKey) || tagsSubQuery.Contains(item.FileKey) ||
                                personsSubQuery.Contains(item.FileKey) || sceneTagSubQuery.Contains(item.FileKey) || dateQuery.Contains(item.FileKey));
            }
            else
            {
                return items.Where(item => item.RawFileName.IndexOf(searchText, StringComparison.CurrentCultureIgnoreCase) != -1 || item.Title.IndexOf(searchText, StringComparison.CurrentCultureIgnoreCase) != -1 ||
                                        placesQuery.Contains(item.FileKey) || tagsSubQuery.Contains(item.FileKey) ||
                                        personsSubQuery.Contains(item.FileKey) || sceneTagSubQuery.Contains(item.FileKey) || dateQuery.Contains(item.FileKey));
            }
         
        } 

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected static IEnumerable<long> SearchDateQuery(IQueryable<LibraryItemViewModel> items, string searchText)
        {
            if (items == null)
                throw new ArgumentNullException("items");
            if (searchText == null)
                throw new ArgumentNullException("searchText");

            try
            {
                if (searchText.Length == 4)
                {
                    DateTime dt = DateTime.ParseExact(searchText, "yyyy", CultureInfo.CurrentCulture);
                    // Only the year of the parsed value is compared.
                    return items.Where(item => item.ItemCreationTime.Year == dt.Year).Select(item => item.FileKey);
                }

                if (searchText.Length == 6)
                {
                    DateTime dt = DateTime.ParseExact(searchText, "yyyyMM", CultureInfo.CurrentCulture);
                    return items.Where(item => item.ItemCreationTime.Year == dt.Year && item.ItemCreationTime.Month == dt.Month).Select(item => item.FileKey);
                }

                if (searchText.Length == 8)
                {
                    DateTime dt = DateTime.ParseExact(searchText, "yyyyMMdd", CultureInfo.CurrentCulture);
                    return items.Where(item => item.ItemCreationTime.Year == dt.Year && item.ItemCreationTime.Month == dt.Month && item.ItemCreationTime.Day == dt.Day).Select(item => item.FileKey);
                }

                return new List<long>();
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.TraceMessage("Search by date '{0}' failed: {1}", searchText, e.Message);
                return new List<long>();
            }
        }

        /// <summary>
        /// Loads every place name into memory and matches the text case-insensitively there, then
        /// returns the distinct keys of files linked to any matching place. With no matching place,
        /// no second query runs.
        /// </summary>
        protected static IEnumerable<long> SearchPlaceQuery(Entities entities, string searchText)
        {
            if (entities == null)
                throw new ArgumentNullException("entities");
            if (searchText == null)
                throw new ArgumentNullException("searchText");

            ObjectSet<Place> placeSet = entities.Place;

            var list = (from place in placeSet
                        select new { Key = place.PKPlace, Name = place.DisplayName }).ToList();

            // Deferred over the loaded list, so it is evaluated by Any and again when the
            // PlaceFile query is built.
            IEnumerable<long> placeKeys = list.Where(t => t.Name.IndexOf(searchText, StringComparison.CurrentCultureIgnoreCase) != -1).Select(t => t.Key);

            if (placeKeys.Any())
            {
                return entities.PlaceFile.Where(pf => placeKeys.Contains(pf.FKPlace)).Select(pf => pf.FKFile).Distinct().ToList();
            }

            return new List<long>();
        }

        /// <summary>
        /// Follows the place search, but a tag's files are stored as packed key lists in FileTag2
        /// rows, which must be expanded after loading.
        /// </summary>
        protected static IEnumerable<long> SearchTagQuery(Entities entities, string searchText)
        {
            if (entities == null)
                throw new ArgumentNullException("entities");
            if (searchText == null)
                throw new ArgumentNullException("searchText");

            ObjectSet<Tag> tagSet = entities.Tag;

            // this is actually an Projection Error, if we try to use IQueryable by using the .Where(old where extntion im Enumerable) Extension after by putting to List
            var list = (from tag in tagSet
                        select new { Key = tag.PKTag, Name = tag.TagName }).ToList();

            var tagKeys = list.Where(t => t.Name.IndexOf(searchText, StringComparison.CurrentCultureIgnoreCase) != -1).Select(t => t.Key);

            if (tagKeys.Any())
            {
                // Rows are narrowed in the store by tag type and key and loaded with ToList. Only
                // then are they decoded by FileTag2.GetAllPrimaryKeyFromBinary, which the store
                // cannot translate; rows with no key list or a zero count are skipped.
                return entities.FileTag2.Where(tf => tf.KeyType == (int)FileTagType.Tag && tagKeys.Contains(tf.PrimaryKey))
                                        .ToList()
                                        .Where(tf => tf.KeyList != null && tf.KeyNumber > 0)
                                        .SelectMany(tf => FileTag2.GetAllPrimaryKeyFromBinary(tf.KeyList, tf.KeyNumber))
                                        .Distinct()
                                        .Select(key => (long)key)
                                        .ToList();
                        
            }

            return new List<long>();
        }

        /// <summary>
        /// Unlike the other lookups, this returns a query that SearchFilter merges into its own. It
        /// yields the file of every face whose person's name contains the text, once per matching
        /// face.
        /// </summary>
        protected static IQueryable<long> SearchPersonQuery(Entities entities, string searchText)
        {
            if (entities == null)
                throw new ArgumentNullException("entities");
            if (searchText == null)
                throw new ArgumentNullException("searchText");

            ObjectSet<Face2> faceSet = entities.Face2;
            ObjectSet<Person2> personSet = entities.Person2;

            return from face in faceSet
                   join person in personSet on face.FKPerson equals person.PKPerson
                   where person.PersonName.Contains(searchText)
                   select face.FKFile;
        }

        /// <summary>
        /// Same pattern as the place search, over SceneTag names and SceneTagFile links.
        /// </summary>
        protected static IEnumerable<long> SearchSceneTagQuery(Entities entities, string searchText)
        {
            if (entities == null)
                throw new ArgumentNullException("entities");
            if (searchText == null)
                throw new ArgumentNullException("searchText");

            ObjectSet<SceneTag> sceneTagSet = entities.SceneTag;

            var list = (from sceneTag in sceneTagSet
                        select new { Key = sceneTag.PKSceneTag, Name = sceneTag.Name }).ToList();

            IEnumerable<long> sceneTagKeys = list.Where(t => t.Name.IndexOf(searchText, StringComparison.CurrentCultureIgnoreCase) != -1).Select(t => t.Key);

            if (sceneTagKeys.Any())
            {
                return entities.SceneTagFile.Where(tf => sceneTagKeys.Contains(tf.FKSceneTag)).Select(tf => tf.FKFile).Distinct().ToList();
            }

            return new List<long>();
        }


        private static IQueryable<LibraryItemViewModel> ForwardQuery(DateTime day, IQueryable<LibraryItemViewModel> baseQuery)
        {
            // The Where follows the OrderBy, and an item created exactly at day falls on this
            // side.
            return baseQuery.OrderBy(item => item.ItemCreationTime).Where(item => item.ItemCreationTime >= day);
        }

        private static IQueryable<LibraryItemViewModel> BackwardQuery(DateTime day, IQueryable<LibraryItemViewModel> baseQuery)
        {
            // Strictly before day, so no item is returned by both queries.
            return baseQuery.OrderByDescending(item => item.ItemCreationTime).Where(item => item.ItemCreationTime < day);
        }

        /// <summary>
        /// Turns library change notifications into in-place updates of the view. Before any
        /// population has been handed over, it only schedules a count in 0.1 seconds. Otherwise it
        /// re-reads the relevant files through the view's own filters and passes added, removed and
        /// modified lists to UpdateContent on the UI thread.
        /// </summary>
        private void libraryAdapter_FilesChanged(object sender, MediaLibraryFilesChangedEventArgs e)
        {
            if (!isInitialized)
            {
                StartTimerForQueryCount(0.1);
                return;
            }

            var tmpMediaLibrary = (MediaLibrary)sender;
            var tmpEntities = tmpMediaLibrary.Entities;
            
            // A modified file counts only if one of careFileProperties changed, or StateInternal
            // changed along with its removed flag; a FileName edit is re-read, while an edit
            // listing only other properties is not. Keys are de-duplicated, so a file that is both
            // added and modified is read once.
            var allChangedFileKeys = e.Added.Concat(e.Modified.Where(x => x.ChangedProperties != null && (x.ChangedProperties.Intersect(careFileProperties).Any() || (x.ChangedProperties.Contains("StateInternal") && x.IsRemovedChanged)))
                                                     .Concat(e.Deleted))
                                                     .Select(item => item.PKFile)
                                                     .Distinct()
                                                     .ToList();
            if (!allChangedFileKeys.Any())
                return;

            // Re-reading through the same filters as the view keeps only files that still match
            // its kind, offline, device and search rules.
            var baseQuery = BaseQuery(tmpEntities, false).Where(item => allChangedFileKeys.Contains(item.FileKey));

            var tmpItems = ApplyFilters(tmpMediaLibrary, baseQuery).ToList();

            // Deleted files, and modified files that are now hidden or removed, are built from the
            // change records instead of the query, so they can be removed even though they no
            // longer pass the filters.
            var removedItems = e.Deleted.Concat(e.Modified.Where(item => item.IsHidden == true || item.IsRemoved))
                                        .Select(item => new LibraryItemViewModel(item))
                                        .ToList();

            // Results are split back by their source: keys that appear in Added go to the added
            // list, and keys that appear in Modified go to the modified list.
            var filteredAddedItems = tmpItems.Where(i => e.Added.Any(x => x.PKFile == i.FileKey)).ToList();
            var filteredModifiedItems = tmpItems.Where(i => e.Modified.Any(x => x.PKFile == i.FileKey)).ToList();
            if (filteredAddedItems.Any() || removedItems.Any() || filteredModifiedItems.Any())
            {
                // Runs on the UI thread. isInitialized is checked again because a rebuild may have
                // begun since the query ran; in that case only a count is scheduled.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (CollectionView != null)
                    {
                        if (!isInitialized)
                        {
                            StartTimerForQueryCount(0.1);
                            return;
                        }
                        CollectionView.UpdateContent(filteredAddedItems, removedItems, filteredModifiedItems);
                    }

                    // Runs even when no collection view is set.
                    OnFilesChanged();
                }));
            }
        }

        /// <summary>
        /// By default it re-reads the selection so selection-based properties reflect the updated
        /// items.
        /// </summary>
        protected virtual void OnFilesChanged()
        {
            CollectionView_SelectedItemsChanged(this, EventArgs.Empty);
        }

        public virtual bool IsRefreshView => true;

        private void SmmNotificationHandler_ExternalMediaLibraryUpdate(object sender, EventArgs e)
        {
            OnExternalMediaLibraryUpdate();
        }

        /// <summary>
        /// Rebuilds through RefreshView unless a derived class sets IsRefreshView to false.
        /// </summary>
        protected virtual void OnExternalMediaLibraryUpdate()
        {
            if (!IsRefreshView)
                return;

            BeginInvoke(RefreshView);
        }

        /// <summary>
        /// A device change matters only while offline files are hidden, because that filter depends
        /// on which files are online.
        /// </summary>
        private void LibraryAdapter_DeviceChanged(object sender, MediaLibraryDeviceChangedEventArgs e)
        {
            if (this.HideOfflineFiles)
            {
                BeginInvoke(RefreshView);
            }
        }

        public GroupingCollectionView CollectionView
        {
            get => (GroupingCollectionView)GetValue(CollectionViewProperty);
            set => SetValue(CollectionViewProperty, value);
        }

        public int ItemsCount
        {
            get => itemsCount;
            set
            {
                // Raises a change only when the value actually differs.
                if (itemsCount != value)
                {
                    itemsCount = value;
                    ReportPropertyChanged("ItemsCount");
                }
            }
        }


        protected override void OnLoaded()
        {
            base.OnLoaded();
            // If the view loads before any population has been handed over, a count is scheduled
            // two seconds out, unless a count timer already exists.
            if (!isInitialized)
                StartTimerForQueryCount(2.0);
        }


        /// <summary>
        /// Schedules one QueryItemCount after tick seconds; while a timer is pending, later calls
        /// keep the first delay. The timer is created inside a BeginInvoke on the application's
        /// dispatcher, so Dispatcher.CurrentDispatcher there is that dispatcher, and the tick runs
        /// on it.
        /// </summary>
        protected void StartTimerForQueryCount(double tick)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (countTimer == null)
                {
                    countTimer = new DispatcherTimer(TimeSpan.FromSeconds(tick), DispatcherPriority.Background, QueryItemCount, Dispatcher.CurrentDispatcher);
                    countTimer.Start();
                }
            }));
        }

        /// <summary>
        /// Drops the timer first so the next StartTimerForQueryCount can schedule again. It then
        /// counts BaseFilter results on the adapter's thread, ignoring any search, and sets
        /// ItemsCount on the UI thread.
        /// </summary>
        private void QueryItemCount(object sender, EventArgs e)
        {
            if (countTimer != null)
            {
                countTimer.Stop();
                countTimer = null;
            }

            LibraryAdapter.BeginInvoke((MediaLibrary mediaLibrary) =>
            {
                var baseQuery = BaseQuery(mediaLibrary.Entities, true);
                var baseFilter = BaseFilter(mediaLibrary, baseQuery);

                var itemCount = baseFilter.Count();

                Dispatcher.BeginInvoke(new Action(() => ItemsCount = itemCount));
            });
        }

        private void CollectionView_Changed(GroupingCollectionView oldValue, GroupingCollectionView newValue)
        {
            if (oldValue != null)
            {
                // Cancel any populate task
                oldValue.CancelPopulation();

                // Detach event handler
                oldValue.NewDataAvailable -= CollectionView_NewDataAvailable;
                oldValue.PopulationFinished -= CollectionView_PopulationFinished;
                oldValue.SelectedItemsChanged -= CollectionView_SelectedItemsChanged;
                oldValue.CollectionChanged -= CollectionView_CollectionChanged;

                oldValue.PropertyChanged -= CollectionView_PropertyChanged;
            }

            if (newValue != null)
            {
                // Stays true until the new view reports NewDataAvailable for a population that has
                // not been canceled.
                IsLoading = true;

                // Attach event handler
                newValue.NewDataAvailable += CollectionView_NewDataAvailable;
                newValue.PopulationFinished += CollectionView_PopulationFinished;
                newValue.SelectedItemsChanged += CollectionView_SelectedItemsChanged;
                newValue.CollectionChanged += CollectionView_CollectionChanged;

                newValue.PropertyChanged += CollectionView_PropertyChanged;

                // Reset selected items
                CollectionView_SelectedItemsChanged(newValue, EventArgs.Empty);

                // Runs after the handlers are attached and the selection is reset, and does not
                // run when the view is set to null.
                OnCollectionViewChanged(newValue);
            }
        }

        private void CollectionView_PopulationFinished(object sender, EventArgs e)
        {
            // A canceled population clears isInitialized so activation and file changes treat the
            // view as unpopulated. Only a population that was not canceled sets
            // IsPopulationFinished and calls OnPopulationFinished.
            if (((GroupingCollectionView)sender).IsPopulationCanceled)
            {
                isInitialized = false;
                return;
            }
            IsPopulationFinished = true;
            OnPopulationFinished();
        }

        private void CollectionView_CollectionChanged(object sender, CollectionChangedEventArgs e)
        {
            OnCollectionViewCollectionChanged();
        }

        private void CollectionView_NewDataAvailable(object sender, EventArgs e)
        {
            var collectionView = (GroupingCollectionView)sender;
            // Data from a canceled view neither clears IsLoading nor reaches OnNewDataAvailable.
            if (collectionView.IsPopulationCanceled)
                return;

            IsLoading = false;
            OnNewDataAvailable(collectionView);
        }
        
        protected virtual void OnNewDataAvailable(GroupingCollectionView collectionView)
        {
        }

        private void CollectionView_SelectedItemsChanged(object sender, EventArgs e)
        {
            // Keeps only the selected objects that are IUIMediaItem, in a new list.
            selectedItems = CollectionView.SelectedItems.OfType<IUIMediaItem>().ToList();

            // Publishes the selection under a single folder key: Photos for image content and
            // Videos for anything else.
            var folderName = ContentType == "ContentType.Image" ? "Photos" : "Videos";
            SelectedFolderNameToFiles = new Dictionary<string, IList<IUIMediaItem>>() { { folderName, selectedItems } };

            OnSelectedItemsChanged();
        }

        private void CollectionView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only TopItem changes matter here.
            if (e.PropertyName != "TopItem") return;

            var collectionView = CollectionView;
            if (collectionView == null) return;

            ReadOnlyCollection<Group> groups = collectionView.Groups;
            int groupCount = groups.Count;

            CompoundIndex topItem = collectionView.TopItem;
            // A GroupIndex that is negative or past the last group gives null; for example, index
            // 3 with 3 groups yields no TopGroup.
            TopGroup = (topItem.GroupIndex >= 0 && topItem.GroupIndex < groupCount) ? groups[topItem.GroupIndex] : null;
        }

        [PropertyDependency("SelectedItems")]
        public bool IsSingleSelection => selectedItems.Count == 1;

        [PropertyDependency("SelectedItems")]
        public bool IsEmptySelection => selectedItems.Count == 0;

        [PropertyDependency("SelectedItems")]
        public bool IsSelectionContainingOnlineItems
        {
            // True if any selected item is online, or is a library item with IsOneDriveFileOffline
            // set; an empty selection gives false.
            get { return selectedItems.Any(item => !item.IsFileOffline || ((item is LibraryItemViewModel) && ((LibraryItemViewModel)item).IsOneDriveFileOffline)); }
        }

        [PropertyDependency("SelectedItems")]
        public bool IsSelectionContainingOneDrivePhotos
        {
            get { return selectedItems.OfType<LibraryItemViewModel>().Any(item => item.IsOneDriveFileOffline); }
        }

        /// <summary>
        /// Always a new empty list, so no groups are ever reported as selected.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public IList<CollectionViewGroup> SelectedGroups => new List<CollectionViewGroup>();

        public IList<IUIMediaItem> SelectedItems => selectedItems;

        public override bool IsSidebarVisible => true;

        public override bool IsBrowsingView => true;

        protected virtual void OnSelectionChanged()
        {
            // SelectionChanged is raised before the SelectedItems notification, which the
            // properties tagged with PropertyDependency("SelectedItems") name as their source.
            selectionChanged(this, EventArgs.Empty);

            ReportPropertyChanged("SelectedItems");
        }

        /// <summary>
        /// Null for an empty selection.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public IUIMediaItem SelectedItem => selectedItems.FirstOrDefault();

        protected Uri DeviceUri
        {
            get => deviceUri;
            // A non-null device forces HideOfflineFiles on; clearing the device leaves
            // HideOfflineFiles unchanged.
            set
            {
                deviceUri = value;
                if (deviceUri != null)
                {
                    HideOfflineFiles = true;
                }
            }
        }

        public virtual bool IsItemInfoEnabled => true;

        public bool IsItemInfoVisible
        {
            get => (bool)GetValue(IsItemInfoVisibleProperty);
            set => SetValue(IsItemInfoVisibleProperty, value);
        }

        public bool IsLimitedFunctionality
        {
            get => (bool)GetValue(IsLimitedFunctionalityProperty);
            set => SetValue(IsLimitedFunctionalityProperty, value);
        }

        protected ICoreSettings CoreSettings => coreSettings;

        protected bool HideOfflineFiles { get; set; }

        [PropertyDependency("SelectedItems")]
        public virtual bool IsCompleteSelectionMarked => !SelectedItems.Any(s => !s.IsMarked);
        
        public Group TopGroup
        {
            get => (Group)GetValue(TopGroupProperty);
            set => SetValue(TopGroupProperty, value);
        }

        private void selectionChangedTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each burst of restarts produce exactly one tick.
            selectionChangedTimer.Stop();

            OnSelectionChanged();
        }

        /// <summary>
        /// IsLimitedFunctionality updates immediately, while SelectionChanged waits for the timer.
        /// </summary>
        protected virtual void OnSelectedItemsChanged()
        {
            selectionChangedTimer.Restart();

            IsLimitedFunctionality = SelectedItems.IsLimitedFunctionality();
        }

        protected virtual void OnCollectionViewChanged(GroupingCollectionView newValue) { }

        protected virtual void OnCollectionViewCollectionChanged()
        {
            selectionChangedTimer.Restart();
        }

        protected virtual void OnPopulationFinished() { }

        public virtual void DefaultAction() { }

        #region Commands
        /// <summary>
        /// If any selected item is unmarked, all unmarked ones are marked; only when every selected
        /// item is already marked are all of them unmarked. For example, two marked items and one
        /// unmarked item result in the one being marked.
        /// </summary>
        public void ToggleMarked()
        {
            var unmarkedSelectedItem = SelectedItems.Where(s => !s.IsMarked).ToList();
            if (unmarkedSelectedItem.Count > 0)
            {
                BeginSetMarked(unmarkedSelectedItem, true);
            }
            else
            {
                BeginSetMarked(SelectedItems, false);
            }
        }

        public void ClearMarked()
        {
            // Looks at every item in the view, not only the selection.
            var markedItems = CollectionView.Items.OfType<IUIMediaItem>().Where(s => s.IsMarked).ToList();
            if (markedItems.Count > 0)
            {
                BeginSetMarked(markedItems, false);
            }
        }

        public void ToggleMarked(IUIMediaItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            BeginSetMarked(new List<IUIMediaItem> { item }, !item.IsMarked);
        }

        public override void BeginSetMarked(IEnumerable<IUIMediaItem> items, bool value)
        {
            // After the marking task ends, IsCompleteSelectionMarked is announced so bindings to
            // it update.
            Action additionalActionAfterTask = () => ReportPropertyChanged("IsCompleteSelectionMarked");
            BeginSetMarked(items, value, additionalActionAfterTask);
        }

        protected bool TryGetSingleSelectedItem(out LibraryItemViewModel itemViewModel)
        {
            itemViewModel = null;
            // Succeeds only for exactly one selected item that is a LibraryItemViewModel.
            if (SelectedItems != null && SelectedItems.Count == 1)
            {
                itemViewModel = SelectedItems[0] as LibraryItemViewModel;
            }

            return itemViewModel != null;
        }

        private void CoreSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HideOfflineFiles")
            {
                // Rebuilds only when the setting differs from the local copy, so repeated
                // notifications with the same value do not re-query.
                if (this.HideOfflineFiles != this.coreSettings.HideOfflineFiles)
                {
                    this.HideOfflineFiles = this.coreSettings.HideOfflineFiles;
                    this.RefreshView();
                }
            }
        }

        protected override void OnSearchStringChanged()
        {
            RefreshView();
        }

        protected override void OnSearchStopped()
        {
            RefreshView();
        }
        
        /// <summary>
        /// Rebuilds with the current group description, starting at the creation time of the top
        /// visible item so the new view opens at that item's group. If the top item is not an
        /// IMediaItem, it starts at DefaultStartDateForCollectionView; with no view at all, it uses
        /// the stored description and date.
        /// </summary>
        protected void RefreshView()
        {
            var collectionView = CollectionView;
            if (collectionView != null)
            {
                var item = collectionView.TopItemAsObject as IMediaItem;
                var startDate = item != null ? item.ItemCreationTime : DefaultStartDateForCollectionView;
                CreateCollectionView(collectionView.GroupDescription, startDate);
            }
            else
            {
                CreateCollectionView(orderGroupDescription, queryStartDate);
            }
        }

        public ICommand ToggleMarkedCommand
        {
            get
            {
                // A read-only library gets NullCommand.Default; otherwise every read builds a new
                // command.
                if (LibraryAdapter.IsReadOnly)
                    return NullCommand.Default;

                return new GenericCommand
                {
                    CanExecuteCallback = a => !SelectedItems.IsNullOrEmpty(),
                    ExecuteCallback = a => ToggleMarked()
                };
            }
        }

        public ICommand ClearAllMarkedCommand
        {
            get
            {
                if (LibraryAdapter.IsReadOnly)
                    return NullCommand.Default;

                return new GenericCommand
                {
                    CanExecuteCallback = a => !CollectionView.Items.IsNullOrEmpty(),
                    ExecuteCallback = a => ClearMarked()
                };
            }
        }

        public ICommand ToggleMarkedButtonCommand
        {
            get
            {
                if (LibraryAdapter.IsReadOnly)
                    return NullCommand.Default;

                return new GenericCommand
                {
                    CanExecuteCallback = parameter => parameter is IUIMediaItem,
                    ExecuteCallback = parameter =>
                    {
                        IUIMediaItem item = parameter as IUIMediaItem;
                        if (item != null)
                            ToggleMarked(item);
                    }
                };
            }
        }

        public virtual ICommand OpenInWindowsExplorerCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a =>
                                         {
                                             LibraryItemViewModel itemViewModel;
                                             // Enabled only for a single selected library item
                                             // that is local and online.
                                             return TryGetSingleSelectedItem(out itemViewModel) && !itemViewModel.IsFileOffline && itemViewModel.IsLocalFile;
                                         },
                    ExecuteCallback = a =>
                                      {
                                          LibraryItemViewModel itemViewModel;
                                          if (TryGetSingleSelectedItem(out itemViewModel))
                                          {
                                              itemViewModel.OpenInWindowsExplorer();
                                          }
                                      }
                };
            }
        }

        public virtual ICommand ShowItemInfoCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => IsItemInfoEnabled,
                    ExecuteCallback = a => IsItemInfoVisible = !IsItemInfoVisible,
                };
            }
        }
        #endregion
        #region ISelectionProvider Members

        System.Collections.IEnumerable ISelectionProvider.SelectedItems => SelectedItems;

        bool ISelectionProvider.IsSingleSelection => IsSingleSelection;

        bool ISelectionProvider.IsEmptySelection => IsEmptySelection;

        SelectionSource ISelectionProvider.SelectionSource => SelectionSource;

        protected virtual SelectionSource SelectionSource => SelectionSource.Library;

        /// <summary>
        /// Returns an empty list when no view is set.
        /// </summary>
        System.Collections.IEnumerable ISelectionProvider.Items => CollectionView == null ? new List<IMediaItem>() : (IEnumerable<object>)CollectionView.Items;

        GroupDescription ISelectionProvider.Description => CollectionView.GroupDescription;

        SortDescription? ISelectionProvider.SortDescription => null;

        event EventHandler ISelectionProvider.SelectionChanged
        {
            add { selectionChanged += value; }
            remove { selectionChanged -= value; }
        }

        #endregion

        #region IDragSource Members
        /// <summary>
        /// Dragging takes the current selection, cast to the non-generic IList.
        /// </summary>
        System.Collections.IList IDragSource.Items => (System.Collections.IList)SelectedItems;

        /// <summary>
        /// Drops are refused by default; derived classes override these members to accept items.
        /// </summary>
        public virtual int CanDrop(DragEventArgs e, int insertionIndex)
        {
            return (int)DragDropEffects.None;
        }

        public virtual void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
        }

        public virtual bool CanDropToTargetItem(DragEventArgs e, object targetItem, int data)
        {
            return false;
        }
        #endregion
    }
}
