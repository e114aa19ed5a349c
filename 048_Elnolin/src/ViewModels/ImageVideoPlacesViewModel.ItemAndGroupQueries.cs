/*
 * Keeps the two collections behind the places tab up to date: a flat list of media items built
 * from an enumerator, and a list of place groups shown through a grouped collection view. Loading
 * runs on the library adapter's thread. AddItemsInChunks walks the enumerator, skips keys found in
 * the given place file keys, and posts batches to the dispatcher. A shared query id counter lets a
 * newer load make every batch of an older one drop out, and group loading has its own counter. The
 * selection setters rebuild the export folder map and raise the selection events. ResetCache
 * clears the shared item caches and folder indexes.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.MediaLibrary.Extensions;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.Library.View.Base;
using Ellemex.MediaLibrary;
using Elnolin.Controls;
using Elnolin.Helper;
using Elnolin.LocalServices.MediaLibrary;
using Elnolin.LocalServices.VideoHandler;
using Elnolin.Properties;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Services;
using Elnolin.Sdk.Services.WorkflowInfo;
using Elnolin.Sdk.ViewModels;
using Elnolin.Views;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core;
using System.Data.SQLite;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace Elnolin.ViewModels
{
    /// <summary>Represents a view model for places on both images and videos.</summary>
    public partial class ImageVideoPlacesViewModel : MainViewModelBase, IPlacesTabViewModel, IDropTargetExtension, IDropTarget,
                                                     IItemInfoSupportingViewModel, ISelectionProvider, IBrowsingExtension, IDragSource
    {
        /// <summary>
        /// First removes items flagged deleted, file-removed or hidden, then adds only the given
        /// keys that are missing from the collection. Example: the collection holds 1, 2 and 3 with
        /// 2 hidden, and keys are 2, 3 and 4. Then removed is {2}, valid is {1, 3}, newKeys is {3,
        /// 4} and addFileKeys is {4}.
        /// </summary>
        private void AddItemsToCollection(IList<long> keys, bool isFilesChanged)
        {
            if (this.itemsCollection != null)
            {
                List<long> removedFileKeys = this.itemsCollection.Where(item => item.IsDeleted || item.IsFileRemoved || item.IsHidden)
                                                        .Select(item => item.FileKey).ToList();
                if (removedFileKeys.Any())
                {
                    RemoveItemsFromCollection(removedFileKeys);
                }

                List<long> validFileKeys = this.itemsCollection.Where(item => !removedFileKeys.Contains(item.FileKey))
                                                        .Select(item => item.FileKey).ToList();
                // A key that was just purged is not added back in this call, even if the caller
                // passes it.
                List<long> newKeys = keys.Where(key=> !removedFileKeys.Contains(key)).ToList();
                List<long> addFileKeys = newKeys.Where(k => !validFileKeys.Contains(k)).ToList();

                if (addFileKeys.Any())
                {
                    // The lookup runs on the library thread. The collection itself is only changed
                    // later, on the dispatcher.
                    MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
                    {
                        if (isFilesChanged)
                        {
                            // After a file change, keys that already have a PlaceFile row are
                            // dropped, so only files with no place are added here.
                            var keysWithPlace = mediaLibrary.Entities.PlaceFile.Where(pf => addFileKeys.Contains(pf.FKFile)).Select(pf => pf.FKFile);
                            addFileKeys = addFileKeys.Except(keysWithPlace).ToList();
                        };

                        // BaseFilter limits the result to the tab's media kind, so a video key
                        // passed on the image tab finds no item.
                        var newItems = BaseFilter(mediaLibrary, BaseQuery(mediaLibrary.Entities, isFilesChanged)).Where(item => addFileKeys.Contains(item.FileKey)).ToList();

                        if (newItems.Any())
                        {
                            // Items are added on the UI thread, and HasUnassignedItems is reported
                            // once after the whole batch.
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                foreach (var item in newItems)
                                {
                                    this.itemsCollection.Add(item);
                                }
                                ReportPropertyChanged(nameof(HasUnassignedItems));
                            }));
                        }
                    });
                }
            }
        }

        /// <summary>
        /// <see cref="MainViewModelBase.SetSelectedItems"/>.
        /// </summary>
        /// <param name="value"><inheritdoc cref="MainViewModelBase.SetSelectedItems"/></param>
        public void SetSelectedItems(IList<IUIMediaItem> value)
        {
            // A null selection becomes the shared EmptyItemsList, so later code never sees null.
            selectedItems = (value as IList<IUIMediaItem>) ?? EmptyItemsList;

            // In the flat item view the whole selection is exported as one entry under
            // ExportFolder. SetSelectedGroups instead makes one entry per group.
            SelectedFolderNameToFiles = new Dictionary<string, IList<IUIMediaItem>>()
            {
                {this.ExportFolder, selectedItems }
            };

            IsLimitedFunctionality = this.selectedItems.IsLimitedFunctionality();

            ReportPropertyChanged(nameof(SelectedItems));
            ReportSelectionChanged(this, EventArgs.Empty);
            CommandManager.InvalidateRequerySuggested();

            // Outside the place detail view, selecting items clears any group selection.
            if (!IsPlaceDetailView)
            {
                SelectedGroups = null;
            }

            // isGoingToDetail is a one-shot flag. It is reset here, and AnalyzedItems gets at most
            // the first five items of CurrentGroup.
            if (this.isGoingToDetail && this.CurrentGroup != null)
            {
                this.isGoingToDetail = false;
                this.AnalyzedItems = this.CurrentGroup.Items.Take(5).ToList();
            }
        }

        private void ReportSelectionChanged(MainViewModelBase viewModel, EventArgs e)
        {
            this.selectionChanged.Invoke(viewModel, e);
        }

        #region Current collection view

        ///<summary>Gets or sets the current collection view.</summary>
        ///<value>The current collection view.</value>
        public ICollectionView CurrentCollectionView
        {
            get { return (ICollectionView)GetValue(CurrentCollectionViewProperty); }
            private set { SetValue(CurrentCollectionViewProperty, value); }
        }

        /// <summary>Creates the current collection view.</summary> 
        /// <param name="mediaItems">The media items.</param>
        /// <returns>The for the specified media items.</returns>
        private CustomObservableCollection<LibraryItemViewModel> CreateCurrentCollectionView(IEnumerable<LibraryItemViewModel> mediaItems)
        {
            // Both branches replace CurrentCollectionView as a side effect. Null or empty input
            // gives a fresh empty collection. Callers must keep the returned collection, because
            // the view is built over it.
            if (mediaItems.IsNullOrEmpty())
            {
                var collectionEmpty = new CustomObservableCollection<LibraryItemViewModel>();
                var currentCollectionViewEmpty = CollectionViewSource.GetDefaultView(collectionEmpty);
                CurrentCollectionView = currentCollectionViewEmpty;
                return collectionEmpty;
            }

            var collection = new CustomObservableCollection<LibraryItemViewModel>(mediaItems);
            var currentCollectionView = CollectionViewSource.GetDefaultView(collection);
            CurrentCollectionView = currentCollectionView;
            return collection;
        }

        private void QueryItems()
        {
            // The empty collection is set at once, so the view clears before the adapter starts
            // filling it.
            this.itemsCollection = CreateCurrentCollectionView(null);
            this.LibraryAdapter.BeginInvoke(InitializeFileCollectionForNoPlaceGroup);
        }

        /// <summary> Generates the next query id</summary>
        /// <returns> The generated query id</returns>
        private int GenerateNextQueryId()
        {
            // The increment is atomic, so each call gets its own id. Any load holding a smaller id
            // than currentQueryId counts as stale.
            return Interlocked.Increment(ref this.currentQueryId);
        }

        /// <summary>
        /// Adds items to collection in chunks.
        /// </summary>
        /// <param name="queryId">The query identifier.</param>
        /// <param name="collection">The collection.</param>
        /// <param name="placeFileKeys">The place file keys.</param>
        /// <param name="enumerator">The enumerator.</param>
        /// <param name="isQueryAll">if set to <see langword="true" />, it is detail view</param>
        private void AddItemsInChunks(int queryId, CustomObservableCollection<LibraryItemViewModel> collection, IList<long> placeFileKeys, IEnumerator<LibraryItemViewModel> enumerator,
                                      bool isQueryAll)
        {
            // Each pass of the inner loop takes up to 600 enumerator steps. Skipped items use up
            // steps too, so a posted chunk holds at most 600 items.
            int chunkSize = 600;
            try
            {
                bool firstChunk = true;
                bool isEnumEnd = false;

                do
                {
                    var cache = new List<LibraryItemViewModel>(chunkSize);
                    for (int i = 0; i < chunkSize; i++)
                    {
                        // This check runs per item, so a load that a newer query has replaced
                        // stops within one step.
                        if (queryId < this.currentQueryId)
                        {
                            return;
                        }

                        // On cancel, a query-all load clears allNoPlaceCache, because it would
                        // only be partly filled. The flags are reset on the dispatcher, since they
                        // are view-model state.
                        if (this.IsInitializeCanceled)
                        {
                            if (isQueryAll)
                            {
                                this.allNoPlaceCache.Clear();
                            }

                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.IsLoading = false;
                                this.IsInitializeCanceled = false;
                            }));

                            return;
                        }

                        try
                        {
                            // Any exception from this call is traced and then ignored, so one
                            // failure does not stop the enumeration.
                            LibraryAdapter.FromThread(Thread.CurrentThread);
                        }
                        catch (Exception exc)
                        {
                            MHStackTrace.Instance.Trace(exc);
                        }

                        // At the end of the sequence the inner loop breaks and the partial chunk
                        // is still posted, with isEnumEnd passed as its last-chunk flag.
                        if (!enumerator.MoveNext())
                        {
                            isEnumEnd = true;
                            break;
                        }

                        // Items whose key is in placeFileKeys are neither shown nor cached.
                        if (!placeFileKeys.Contains(enumerator.Current.FileKey))
                        {
                            if (isQueryAll)
                            {
                                // In folder browsing mode only items whose drive plus folder path
                                // lies in CurrentFolderPath or under it, ignoring case, are shown. For
                                // example, drive "C:" and folder "\Photos\2020" match a browsed
                                // path of "c:\photos", but not of "c:\photo".
                                if (!this.IsFolderBrowsingMode || (enumerator.Current.RawDriveName + enumerator.Current.RawFolderName).IsInsideFolder(CurrentFolderPath))
                                {
                                    cache.Add(enumerator.Current);
                                }
                                // In query-all mode every item is cached here, including items the
                                // folder filter hid. The cache therefore covers more than the
                                // visible list.
                                this.allNoPlaceCache.Add(enumerator.Current.FileKey, enumerator.Current);
                            }
                            else
                            {
                                cache.Add(enumerator.Current);
                            }
                        }
                    }

                    // Each pass builds a new cache list, so each posted closure owns its own
                    // chunk. firstChunk and isEnumEnd are passed as arguments, so the values at
                    // posting time are used, not the later ones. Background priority lets input
                    // and rendering run between chunks.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                        new Action<bool, bool>((isFirstChunk, isLastChunk) =>
                        {
                            // This is checked again on the UI thread, because a newer query may
                            // have started after the chunk was posted.
                            if (queryId < currentQueryId)
                            {
                                return;
                            }
                            if (this.IsInitializeCanceled)
                            {
                                if (isQueryAll)
                                {
                                    this.allNoPlaceCache.Clear();
                                }

                                this.IsLoading = false;
                                this.IsInitializeCanceled = false;
                                return;
                            }

                            // Old contents are cleared only when the first new chunk arrives, so
                            // the previous items stay visible until then.
                            if (isFirstChunk && collection.Count > 0)
                            {
                                collection.Clear();
                            }

                            OnChunkAdded(collection, cache);
                            if (isLastChunk)
                            {
                                // After the last chunk, bumping the id makes this load's own id
                                // smaller than the current one. Any chunk of this load still in
                                // the queue is then ignored.
                                GenerateNextQueryId();
                            }
                        }), firstChunk, isEnumEnd);
                    firstChunk = false;

                } while (enumerator.Current != null);
            }
            catch (Exception exc)
            {
                MHStackTrace.Instance.Trace(exc);
            }
            finally
            {
                // This runs on every exit, including the early returns for stale or cancelled
                // loads, so IsLoading is always cleared.
                enumerator.Dispose();
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                    new Action(() => {
                        IsLoading = false;
                    }));
            }
        }

        /// <summary>
        /// Called when a chunk of items has been added.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <param name="cache">The chunk.</param>
        private void OnChunkAdded(CustomObservableCollection<LibraryItemViewModel> collection,
                                   IEnumerable<LibraryItemViewModel> cache)
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            // The chunk is added as a range, followed by one reset notification for the whole
            // chunk.
            collection.AddInternalRange(cache);
            collection.ReportReset();
            this.ReportPropertyChanged(nameof(this.HasUnassignedItems));
        }

        /// <summary>Builds the base filter.</summary>
        /// <param name="mediaLibrary">The media library.</param>
        /// <param name="items">The items.</param>
        /// <returns></returns>
        protected virtual IQueryable<LibraryItemViewModel> BaseFilter(MediaLibrary mediaLibrary, IQueryable<LibraryItemViewModel> items)
        {
            // This is an exact string comparison. Any other ContentType value, null included,
            // selects video.
            var mediaKindString = this.ContentType == "ContentType.Image" ? MediaKind.Photo.ToString() : MediaKind.Video.ToString();
            // The kind string is computed outside the expression, so the query compares each item
            // against one fixed value.
            return items.Where(item => mediaKindString == item.MediaKindString);
        }

        private IOrderedQueryable<LibraryItemViewModel> OrderQuery(IQueryable<LibraryItemViewModel> query)
        {
            // ObjectName sorts by RawFileName, or by Title when the file name is null or empty.
            // FileKey breaks ties, so equal names keep a fixed order.
            if (this.currentSortMode == ItemSortMode.ObjectName)
            {
                return query
                    .OrderBy(item => string.IsNullOrEmpty(item.RawFileName)
                        ? item.Title
                        : item.RawFileName)
                    .ThenBy(item => item.FileKey);
            }

            if (this.currentSortMode == ItemSortMode.Type)
            {
                return query
                        .OrderBy(item => item.MimeType)
                        .ThenBy(item => item.RawFileName)
                        .ThenBy(item => item.FileKey);
            }

            if (this.currentSortMode == ItemSortMode.FileName)
            {
                return query.OrderBy(item => item.RawFileName)
                            .ThenBy(item => item.FileKey);
            }

            // Every other sort mode orders by time. The ascending branch sorts by
            // FileCreationTime, while the descending branch sorts by ItemCreationTime. Both use
            // RawFileName as the tiebreak.
            if (Settings.Default.IsTimelineSortAscending)
            {
                return query.OrderBy(item => item.FileCreationTime).ThenBy(item => item.RawFileName);
            }
            else
            {
                return query.OrderByDescending(item => item.ItemCreationTime).ThenBy(item => item.RawFileName);
            }
        }

        /// <summary>
        /// Indicates the current displayed item objects are files
        /// </summary>
        public bool IsFolderBrowsingMode { get; set; }

        public string CurrentFolderPath { get; set; }

        public string FolderName { get; set; }

        public long DriveId { get; set; }

        public bool IsInitializeCanceled {  get; set; }
        /// <summary>Resets the cache.</summary>
        public void ResetCache()
        {
            // Clears both item caches and both folder indexes together.
            allPlaceCache.Clear();
            allNoPlaceCache.Clear();
            _folderNoPlaceIndex.Clear();
            _folderPlaceIndex.Clear();
        }

        #endregion // Current collection view

        #region Grouping

        /// <summary>
        /// Identifies the <see cref="GroupCollectionView"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty GroupCollectionViewProperty =
            DependencyPropertyFactory.Register<ImageVideoPlacesViewModel, ICollectionView>(o => o.GroupCollectionView);

        /// <summary>
        /// Gets collection of place groups.
        /// </summary>
        public CustomObservableCollection<PlaceGroupItemViewModel> GroupCollection
        {
            get { return groupCollection; }
        }

        /// <summary>
        /// Gets the place groups collection by <see cref="GroupCollectionView"/>.
        /// Used for grouping by places
        /// </summary>
        private IEnumerable<PlaceGroupItemViewModel> PlaceGroups
        {
            get
            {
                if (GroupCollectionView != null)
                {
                    // Flattens the items of every view group into one list of place groups. It
                    // returns null while no group view exists.
                    return GroupCollectionView.Groups.OfType<CollectionViewGroup>()
                                                     .SelectMany(item => item.Items).OfType<PlaceGroupItemViewModel>()
                                                     .ToList();
                }

                return null;
            }
        }

        ///<summary>Gets or sets the current group collection view.</summary>
        ///<value>The current collection view.</value>
        public ICollectionView GroupCollectionView
        {
            get { return (ICollectionView)GetValue(GroupCollectionViewProperty); }
            private set { SetValue(GroupCollectionViewProperty, value); }
        }

        /// <summary>Creates the group collection view.</summary> 
        /// <param name="mediaItems">The media items.</param>
        /// <returns>The for the specified media items.</returns>
        private CustomObservableCollection<PlaceGroupItemViewModel> CreateGroupCollectionView(IEnumerable<PlaceGroupItemViewModel> mediaItems)
        {
            // Both branches add an ItemPlaceDescription, so the view is grouped even when it
            // starts empty.
            if (mediaItems.IsNullOrEmpty())
            {
                var collectionEmpty = new CustomObservableCollection<PlaceGroupItemViewModel>();
                var groupCollectionViewEmpty = CollectionViewSource.GetDefaultView(collectionEmpty);
                groupCollectionViewEmpty.GroupDescriptions.Add(new ItemPlaceDescription());
                GroupCollectionView = groupCollectionViewEmpty;
                return collectionEmpty;
            }

            var collection = new CustomObservableCollection<PlaceGroupItemViewModel>(mediaItems);
            var groupCollectionView = CollectionViewSource.GetDefaultView(collection);
            groupCollectionView.GroupDescriptions.Add(new ItemPlaceDescription());
            GroupCollectionView = groupCollectionView;
            return collection;
        }

        /// <summary> Generates the next group query id</summary>
        /// <returns> The generated query id</returns>
        private int GenerateGroupQueryId()
        {
            // Group loads keep their own counter, so they never make item loads stale, and item
            // loads never affect them.
            return Interlocked.Increment(ref this.groupQueryId);
        }

        /// <summary> Loads the place groups</summary>
        public void LoadPlaceGroups(bool isFolderChanged)
        {
            // Caches are kept when only the folder changed. Any other reload starts from empty
            // caches.
            if (!isFolderChanged)
                ResetCache();

            IsInitialized = false;

            IsLoading = true;

            // The group list is replaced at once with an empty, grouped view.
            this.groupCollection = CreateGroupCollectionView(null);
            // The id is taken on the calling thread before posting, so a later call always gets a
            // larger id.
            int queryId = GenerateGroupQueryId();

            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                try
                {
                    QueryGroupItems(mediaLibrary, queryId);
                }
                catch (Exception exc)
                {
                    // Entity command and SQLite errors restart the media layer on the dispatcher.
                    // Any other error is traced, and IsMediaIdle is set to false.
                    if (exc is EntityCommandExecutionException || exc is SQLiteException)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() => { RestartMedia(); IsLoading = false; }));
                        return;
                    }
                    MHStackTrace.Instance.Trace(exc);

                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.IsMediaIdle = false;
                        this.IsLoading = false;
                    }));
                }
            });
        }

        /// <summary>
        /// Gets or sets the selected place groups
        /// </summary>
        public IEnumerable<PlaceGroupItemViewModel> SelectedGroups
        {
            get
            {
                return this.selectedGroups;
            }
            set
            {
                // This is a reference comparison. Assigning the same sequence again raises no
                // notification.
                if (this.selectedGroups != value)
                {
                    this.selectedGroups = value;
                    ReportPropertyChanged(nameof(SelectedGroups));
                }
            }
        }

        /// <summary>
        /// Set the groups which are selected
        /// </summary>
        /// <param name="value">The selected groups</param>
        public void SetSelectedGroups(IList<object> value)
        {
            // Group selection is ignored in the place detail view.
            if (IsPlaceDetailView)
            {
                return;
            }

            // placeGroups is a deferred query over value, so SelectedGroups holds that query and
            // not a copy.
            IEnumerable<PlaceGroupItemViewModel> placeGroups = value.OfType<PlaceGroupItemViewModel>();
            if (placeGroups.Any())
            {
                SelectedGroups = placeGroups;
                // Distinct removes a file that appears in several groups from selectedItems, but
                // each group's entry still lists it. Example: groups A {1, 2} and B {2, 3} give
                // selectedItems {1, 2, 3}, with A mapped to {1, 2} and B to {2, 3}. Two selected
                // groups with the same name would make ToDictionary throw.
                selectedItems = placeGroups.SelectMany(item => item.Items).Distinct().OfType<IUIMediaItem>().ToList();
                SelectedFolderNameToFiles = placeGroups.ToDictionary(item => $"{ExportFolder}{item.Name}",
                                                                     item => (IList<IUIMediaItem>)item.Items.OfType<IUIMediaItem>().ToList());
            }
            else
            {
                selectedItems = MainViewModelBase.EmptyItemsList;
                SelectedGroups = null;
                // The existing map is emptied in place, not replaced.
                SelectedFolderNameToFiles.Clear();
            }

            ReportPropertyChanged(nameof(SelectedItems));
            ReportSelectionChanged(this, EventArgs.Empty);
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>Creates the place groups</summary>
        /// <param name="places">The places</param>
        private void CreatePlaceGroups(IEnumerable<Place> places)
        {
            // The same string test as in BaseFilter chooses between photo and video places.
            var placeType = this.ContentType == "ContentType.Image" ? PlaceType.Photo : PlaceType.Video;

            // Places of another type are dropped (the places changed event reports both kinds).
            var groups = places.Where(item => item.PlaceType == (long)placeType)
                               .Select(item => new PlaceGroupItemViewModel(this, item.PKPlace, item.DisplayName)).ToList();

            // Each new group is given the tab's place type after it is built.
            groups.ForEach(item => item.PlaceType = (long)placeType);

            // The groups are built on the calling thread, and only adding them to the collection
            // is posted to the UI thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                AddPlaceGroupsToCollection(groups);
            }));
        }

        /// <summary>
        /// Delete the specified place groups from collection
        /// </summary>
        /// <param name="places">The place groups to delete</param>
        private void DeletePlaceGroups(IEnumerable<Place> places)
        {
            // The keys are read before posting, so the posted work does not enumerate places.
            List<long> groupKeys = places.Select(p => p.PKPlace).ToList();

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.groupCollection != null)
                {
                    var groupsToDelete = this.groupCollection.Where(g => groupKeys.Contains(g.PlaceKey)).ToList();

                    foreach (PlaceGroupItemViewModel group in groupsToDelete)
                    {
                        this.groupCollection.Remove(group);
                    }

                    // ItemCount follows the number of groups left after the removals.
                    ItemCount = this.groupCollection.Count;

                    ReportPropertyChanged(nameof(ItemCount));
                    ReportItemsChanged(TagItemsChangedType.Removed, groupsToDelete);
                }
            }));
        }

        /// <summary>
        /// Add the place files to its corresponding place groups
        /// </summary>
        /// <param name="placeFiles">The added place files</param>
        private void AddPlaceFilesToGroup(IEnumerable<PlaceFile> placeFiles)
        {
            // Groups file keys by place. Example: rows (place 7, file 1), (7, 2) and (9, 1) give 7
            // mapped to [1, 2] and 9 mapped to [1]. These pairs are passed as a list to the
            // overload.
            var dict = placeFiles.Select(pf => pf)
                .GroupBy(pf => pf.FKPlace)
                .ToDictionary(g => g.Key, g => g.Select(pf => pf.FKFile).ToList());

            var queryDict = dict.ToList();

            AddPlaceFilesToGroup(queryDict);
        }
        #endregion // Grouping
    }
}
