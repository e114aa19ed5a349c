/*
 * Shows the marked image, video, mixed image/video or music items of the local library as a
 * browsable, selectable and draggable list. The item context supplies the media kinds. Changes to
 * the context, the core settings, the filter mode or the indexed folders all lead to UpdateQuery.
 * UpdateQuery runs MainQuery on the library adapter, then swaps Items on the dispatcher and
 * rebuilds CurrentCollectionView, sorted by the music view settings or by the sorting mode of the
 * current playlist. While the view is active, file-change notifications patch Items by file key,
 * and external library updates requery and swap Items only when the result differs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Data;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using MiniHub.Helper;
using MiniHub.Views;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Ellemex.Framework.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Services;
using Elnolin.Sdk.Resources;
using Ellemex.Exceptions;

using Ellemex.Messaging;
using Ellemex.Logging;
using Ellemex.Library.Extensions;
using System.Windows.Input;

namespace MiniHub.ViewModels
{
    [ExportViewModel("MainViewMode.ImageMarked")]
    [ExportViewModel("MainViewMode.VideoMarked")]
    [ExportViewModel("MainViewMode.ImageVideoMarked")]
    [ExportViewModel("MainViewMode.MusicMarked")]
    public partial class MarkedViewModel : CommandsViewModelBase, IBrowsingViewModel, ISelectionProvider, ISelectedItemsProvider, IDragDataProvider, IItemInfoSupportingViewModel
    {
        /// <summary>
        /// Built with UpdateQuery as its callback, so the wrapper can trigger a requery when the
        /// core settings change.
        /// </summary>
        private CoreSettingsWrapper coreSettings;
        /// <summary>
        /// Starts as the shared empty list, and SetSelectedItems maps null back to it, so the
        /// selection properties can read Count without a null check.
        /// </summary>
        private IList<IUIMediaItem> selectedItems = MainViewModelBase.EmptyItemsList;
        /// <summary>
        /// Starts with a no-op handler, so SetSelectedItems can raise the event without a null
        /// check, even after every subscriber added through the interface event has been removed.
        /// </summary>
        private event EventHandler selectionChanged = (sender, e) => { };
        private ICollectionView filteringModes;
        /// <summary>
        /// Set from ItemContext in OnItemContextChanged. ContentType, OverviewCommand, UpdateQuery
        /// and CreateCollectionView read it once the item context has been assigned.
        /// </summary>
        private IEnumerable<MediaKind> MediaKinds { get; set; }
        /// <summary>
        /// The last filter mode acted on, so that filteringModes_CurrentChanged can skip a requery
        /// when the current item has not really changed.
        /// </summary>
        private ImageVideoFilterModes currentFilterMode;
        /// <summary>
        /// Chosen in UpdateQuery by playlist type number, and read by CreateCollectionView for its
        /// SortingMode.
        /// </summary>
        private Playlist CurrentPlaylist { get; set; }
        /// <summary>
        /// The order matters, because FilteringModes moves to the first entry, which makes All the
        /// starting mode.
        /// </summary>
        private readonly ImageVideoFilterModes[] rawFilterModes = new ImageVideoFilterModes[]
        {
            ImageVideoFilterModes.All,
            ImageVideoFilterModes.Photos,
            ImageVideoFilterModes.Videos
        };

        protected MarkedViewModel()
        {
            coreSettings = new CoreSettingsWrapper(UpdateQuery);
            // Any change to the indexed folders of the local library is routed to
            // LibraryAdapter_IndexedFoldersChanged, which decides whether to requery.
            MediaLibraries.LocalLibrary.IndexedFoldersChanged += LibraryAdapter_IndexedFoldersChanged;
        }

        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            // The as-cast gives null when the context is not a sequence of MediaKind. The query is
            // rerun at once, so a new context always refreshes Items.
            MediaKinds = ItemContext as IEnumerable<MediaKind>;
            UpdateQuery();
        }

        public override ISelectedItemsProvider SelectedItemsProvider
        {
            get
            {
                return this;
            }
        }

        public IEnumerable<IMediaItem> Items { get; private set; }

        public ICollectionView CurrentCollectionView
        {
            get;
            private set;
        }

        public override string SearchEmptyText
        {
            get
            {
                return Strings.IDS_MEDIAITEM_SEARCHEMPTY;
            }
        }

        protected override string ContentType
        {
            get
            {
                // In the mixed view the first media kind decides the result. For example, a
                // context of [Image, Video] yields "ContentType.Image", and [Video, Image] yields
                // "ContentType.Video".
                if (ViewMode == "MainViewMode.ImageVideoMarked")
                {
                    if (MediaKinds.First() == MediaKind.Image)
                        return "ContentType.Image";
                    else
                        return "ContentType.Video";
                }
                else if (ViewMode == "MainViewMode.ImageMarked")
                    return "ContentType.Image";
                else if (ViewMode == "MainViewMode.VideoMarked")
                    return "ContentType.Video";
                else
                    return "ContentType.Music";
            }
        }

        public IList<IUIMediaItem> SelectedItems
        {
            get
            {
                return this.selectedItems;
            }
        }

        [PropertyDependency("SelectedItems")]
        public bool IsSingleSelection
        {
            get
            {
                return this.selectedItems.Count == 1;
            }
        }

        [PropertyDependency("SelectedItems")]
        public bool IsEmptySelection
        {
            get
            {
                return this.selectedItems.Count == 0;
            }
        }

        [PropertyDependency("SelectedItems")]
        public IUIMediaItem SelectedItem
        {
            get
            {
                return this.selectedItems.FirstOrDefault();
            }
        }

        public void SetSelectedItems(IList<IUIMediaItem> value)
        {
            // A null argument clears the selection by restoring the shared empty list.
            this.selectedItems = value ?? MainViewModelBase.EmptyItemsList;
            // The event goes out before the property change, so selection subscribers see the new
            // list first. Properties tagged PropertyDependency("SelectedItems") are derived from
            // it.
            this.selectionChanged(this, EventArgs.Empty);
            this.ReportPropertyChanged("SelectedItems");
        }

        #region ISelectedItemsProvider implementation

        bool ISelectedItemsProvider.CanSingleSelect
        {
            get { return true; }
        }

        System.Collections.IEnumerable ISelectionProvider.SelectedItems
        {
            get { return this.SelectedItems; }
        }

        bool ISelectionProvider.IsSingleSelection
        {
            get { return this.IsSingleSelection; }
        }

        bool ISelectionProvider.IsEmptySelection
        {
            get { return this.IsEmptySelection; }
        }

        SelectionSource ISelectionProvider.SelectionSource
        {
            // The selection is reported as coming from the detail view. No grouping or sort
            // description is exposed, so both of the next members give null.
            get { return SelectionSource.DetailView; }
        }

        System.Collections.IEnumerable ISelectionProvider.Items
        {
            get { return Items; }
        }

        GroupDescription ISelectionProvider.Description
        {
            get { return null; }
        }

        SortDescription? ISelectionProvider.SortDescription
        {
            get { return null; }
        }

        /// <summary>
        /// The explicit interface event forwards to the private field, which is the same delegate
        /// that SetSelectedItems raises.
        /// </summary>
        event EventHandler ISelectionProvider.SelectionChanged
        {
            add { this.selectionChanged += value; }
            remove { this.selectionChanged -= value; }
        }

        #endregion

        protected override LibraryAdapter LibraryAdapter
        {
            get { return MediaLibraries.LocalLibrary; }
        }

        public override string Title
        {
            get
            {
                return string.Empty;
            }
        }

        public override bool IsBrowsingView
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Each read returns a new command. The callback checks the subclass type first, then the
        /// media kinds, so Audio wins over Image and Image over Video. For example, a context of
        /// [Image, Video] goes to ImageAlbums, and [Video] alone goes to VideoAlbums.
        /// </summary>
        public override ICommand OverviewCommand
        {
            get
            {
                return new GenericCommand
                {
                    ExecuteCallback = a =>
                    {
                        if (this is MovieMarkedViewModel)
                            MainView.TrySelectView("MiniHubSpecificViewMode.MovieAlbums");
                        else if (this is TVShowMarkedViewModel)
                            MainView.TrySelectView("MiniHubSpecificViewMode.TVShowAlbums");
                        else if (MediaKinds.Contains(MediaKind.Audio))
                            MainView.TrySelectView("MiniHubSpecificViewMode.MusicPlaylists");
                        else if (MediaKinds.Contains(MediaKind.Image))
                            MainView.TrySelectView("MiniHubSpecificViewMode.ImageAlbums");
                        else
                            MainView.TrySelectView("MiniHubSpecificViewMode.VideoAlbums");
                    }
                };
            }
        }

       

        /// <summary>
        /// Maps the flags of the current filter mode to media kinds, each gated by the browsing
        /// support in ArgumentProcessor. For example, Photos with image browsing supported yields
        /// only Image, and a mode with both flags and both kinds supported yields Image and then
        /// Video. Reading FilteringModes here creates the filter view if it does not yet exist.
        /// </summary>
        private IEnumerable<MediaKind> FilterMediaKinds
        {
            get
            {
                ImageVideoFilterModes currentFilterMode = (ImageVideoFilterModes)FilteringModes.CurrentItem;
                if (ArgumentProcessor.Instance.IsImageBrowsingSupported && (currentFilterMode & ImageVideoFilterModes.Photos) != 0)
                    yield return MediaKind.Image;
                if (ArgumentProcessor.Instance.IsVideoBrowsingSupported && (currentFilterMode & ImageVideoFilterModes.Videos) != 0)
                    yield return MediaKind.Video;
            }
        }

        public override bool IsMediaFilterSupported
        {
            get
            {
                return false;
            }
        }

        public ICollectionView FilteringModes
        {
            get
            {
                // Created lazily. The handler is attached only after MoveCurrentToFirst, so the
                // first move does not fire CurrentChanged, and currentFilterMode is seeded to
                // match the starting item.
                if (filteringModes == null)
                {
                    filteringModes = CollectionViewSource.GetDefaultView(rawFilterModes);
                    filteringModes.MoveCurrentToFirst();
                    filteringModes.CurrentChanged += filteringModes_CurrentChanged;
                    currentFilterMode = (ImageVideoFilterModes)filteringModes.CurrentItem;
                }
                return filteringModes;
            }
        }

        private void filteringModes_CurrentChanged(object sender, EventArgs e)
        {
            // Selecting the mode that is already active does nothing, which avoids a needless
            // requery.
            if (currentFilterMode == (ImageVideoFilterModes)filteringModes.CurrentItem)
                return;
            currentFilterMode = (ImageVideoFilterModes)filteringModes.CurrentItem;
            UpdateQuery();
        }

        private void UpdateQuery()
        {
            // The work runs through the library adapter, not on the UI thread. Only the final
            // assignment goes back to the dispatcher.
            LibraryAdapter.BeginInvoke(
                medialibrary =>
                {
                    try
                    {
                        // QueryStarted and QueryFinished bracket the work, and the finally block
                        // makes QueryFinished run even if the playlist lookup or the query throws.
                        // QueryFinished runs once the dispatcher update has been scheduled, not
                        // when that update has finished.
                        this.QueryStarted();
                        // The branches are tried in the order Audio, Image, Video, and the first
                        // match picks the playlist. If the context holds none of these kinds,
                        // CurrentPlaylist keeps its earlier value.
                        if (MediaKinds.Contains(MediaKind.Audio))
                            CurrentPlaylist = medialibrary.Entities.Playlist.Where(playlist => playlist.TypeAsNumber == 3).FirstOrDefault();
                        else if (MediaKinds.Contains(MediaKind.Image))
                            CurrentPlaylist = medialibrary.Entities.Playlist.Where(playlist => playlist.TypeAsNumber == 9 || playlist.TypeAsNumber == 4).FirstOrDefault();
                        else if (MediaKinds.Contains(MediaKind.Video))
                            CurrentPlaylist = medialibrary.Entities.Playlist.Where(playlist => playlist.TypeAsNumber == 10 || playlist.TypeAsNumber == 4).FirstOrDefault();

                        // Starts as an empty list, so when MainQuery returns null, Items becomes
                        // empty instead of null.
                        var items = new List<LibraryItemViewModel>();
                        var query = MainQuery(medialibrary);
                        if (query != null)
                        {
                            // ToList runs the query on the library side, so the dispatcher
                            // receives a finished list.
                            items = query.ToList();
                        }

                        // Items and the collection view are replaced on the dispatcher thread,
                        // because the UI binds to both.
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Items = items;
                            ReportPropertyChanged("Items");
                            CreateCollectionView();
                        }));
                    }
                    finally
                    {
                        this.QueryFinished();
                    }
                });
        }

        /// <summary>
        /// Takes the default view of the current Items list. Each time Items is replaced by a new
        /// list, a new view results, so the sort is set up again each time. The cast holds because
        /// Items is always set to a List here.
        /// </summary>
        protected virtual void CreateCollectionView()
        {
            ListCollectionView collectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(Items);
            if (MediaKinds.Contains(MediaKind.Audio))
            {
                // In music views the detail sort settings of "Main.MusicMarkedView" come first,
                // and Position ascending is the last rule in the custom sort.
                var settingDetail = MiniHubViewSettingsHelper.Value.GetSettingDefaultDetail("Main.MusicMarkedView");
                var detailSortDescriptions = SortDescriptionsHelper.CreateSortDescriptionsByViewSetting(settingDetail);
                collectionView.CustomSort = new MusicCustomSort(new SortDescriptionCollection(),
                        detailSortDescriptions,
                        new SortDescriptionCollection
                            { new SortDescription("Position", ListSortDirection.Ascending) });
            }
            else if (CurrentPlaylist != null)
            {
                // The saved sorting mode of the playlist maps to sort descriptions. For example,
                // MimeType sorts by MimeType and then by FileName. Any other mode, or having no
                // playlist, leaves the items in the order the query returned them.
                var sortingMode = (ItemSortMode)CurrentPlaylist.SortingMode;
                if (sortingMode == ItemSortMode.CreationTime)
                {
                    collectionView.SortDescriptions.Add(new SortDescription("ItemCreationTime", ListSortDirection.Ascending));
                } 
                else if (sortingMode == ItemSortMode.MimeType)
                {
                    collectionView.SortDescriptions.Add(new SortDescription("MimeType", ListSortDirection.Ascending));
                    collectionView.SortDescriptions.Add(new SortDescription("FileName", ListSortDirection.Ascending));
                }
                else if (sortingMode == ItemSortMode.Title)
                {
                    collectionView.SortDescriptions.Add(new SortDescription("DisplayName", ListSortDirection.Ascending));
                }
                else if (sortingMode == ItemSortMode.Filename)
                {
                    collectionView.SortDescriptions.Add(new SortDescription("FileName", ListSortDirection.Ascending));
                }
                else if (sortingMode == ItemSortMode.Position)
                {
                    collectionView.SortDescriptions.Add(new SortDescription("Position", ListSortDirection.Ascending));
                }
            }
            // The new view is published only once its sorting has been set up, so bindings never
            // see it unsorted.
            this.CurrentCollectionView = collectionView;
            ReportPropertyChanged("CurrentCollectionView");
        }

        private void LibraryAdapter_IndexedFoldersChanged(object sender, IndexedFoldersChangedEventArgs e)
        {
            // A requery happens when any folder changed. When ContentType reports video, it also
            // happens when a folder that scans "video" is added or removed. When a subclass
            // reports "ContentType.Movie", it also happens for "video/movie" folders. Added or
            // removed image or music folders alone do not trigger it.
            if (e.Result.ChangedFolders.Any()
                || (ContentType == "ContentType.Video"
                    && (e.Result.NewFolders.Any(item => item.ScannedMediaKindsStrings.Contains("video"))
                        || e.Result.RemovedFolders.Any(item => item.ScannedMediaKindsStrings.Contains("video"))))
                || (ContentType == "ContentType.Movie"
                    && (e.Result.NewFolders.Any(item => item.ScannedMediaKindsStrings.Contains("video/movie"))
                        || e.Result.RemovedFolders.Any(item => item.ScannedMediaKindsStrings.Contains("video/movie")))))
            {
                // Posted to the dispatcher, and from there UpdateQuery hands the work back to the
                // library adapter.
                Dispatcher.BeginInvoke(new Action(() => UpdateQuery()));
            }
        }

        protected override void OnActivated()
        {
            // Subscribed only while the view is active. OnDeactivated removes the same handler, so
            // the pair must stay in balance.
            SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate += this.ExternalMediaLibraryUpdateReceived;
        }

        protected override void OnDeactivated()
        {
            SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate -= this.ExternalMediaLibraryUpdateReceived;
        }

        /// <summary>
        /// Requeries without QueryStarted or QueryFinished. SequenceEqual compares the elements
        /// with their default equality, and Items and the view are replaced only when the result
        /// differs from what is shown.
        /// </summary>
        private void ExternalMediaLibraryUpdateReceived(object sender, EventArgs e)
        {
            LibraryAdapter.BeginInvoke(
                medialibrary =>
                {
                    var items = new List<LibraryItemViewModel>();
                    var query = MainQuery(medialibrary);
                    if (query != null)
                    {
                        items = query.ToList();
                    }

                    if (!items.SequenceEqual(Items))
                    {
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Items = items;
                            ReportPropertyChanged("Items");
                            CreateCollectionView();
                        }));
                    }
                });
        }

        protected override void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
            if (e == null || sender == null)
                return;

            // Changes made while the view is inactive are dropped, not queued.
            if (this.IsActive == false)
            {
                // If not active, then ignore the event.

                return;
            }

            if (e.Deleted.Any())
            {
                // Only the file keys are captured, and the actual removal happens later on the
                // dispatcher.
                List<long> fileKeys = e.Deleted.Select(f => f.PKFile).ToList();
                Dispatcher.BeginInvoke(new Action(() => DeleteItemsFromCollection(fileKeys)));
            }
            if (e.Modified.Any())
            {
                // The && binds tighter than the ||, so this reads as: IsHidden changed, or
                // StateInternal changed together with IsRemovedChanged. Once any file matches, the
                // two lists below are built from every modified file, not just from the matching
                // ones.
                if (e.Modified.Any(f => f.ChangedProperties.Contains(@"IsHidden") || f.ChangedProperties.Contains(@"StateInternal") && f.IsRemovedChanged))
                {
                    // Removed or hidden files are taken out of the view. Visible files are added
                    // back only if MainQuery still returns them.
                    List<long> deletedFileKeys = e.Modified.Where(f => (f.IsRemoved || (f.IsHidden == true))).Select(f => f.PKFile).ToList();
                    if (deletedFileKeys.Any())
                    {
                        Dispatcher.BeginInvoke(new Action(() => DeleteItemsFromCollection(deletedFileKeys)));
                    }

                    List<long> addedFileKeys = e.Modified.Where(f => (!f.IsRemoved && (f.IsHidden == false))).Select(f => f.PKFile).ToList();
                    if (addedFileKeys.Any())
                    {
                        // MainQuery runs here on the calling thread against the sender library.
                        // Filtering by FileKey keeps only the files that belong to this view's
                        // query.
                        var newItems = MainQuery(sender).Where(f => addedFileKeys.Contains(f.FileKey)).ToList();
                        if (newItems.Any())
                        {
                            Dispatcher.BeginInvoke(new Action(() => AddItemsToCollection(newItems)));
                        }
                    }
                }
            }
            if (e.Added.Any())
            {
                // New files go through the same visibility test and the same MainQuery filter as
                // the modified ones, so a hidden or removed new file never appears.
                List<long> addedFileKeys = e.Added.Where(f => (!f.IsRemoved && (f.IsHidden == false))).Select(f => f.PKFile).ToList();
                if (addedFileKeys.Any())
                {
                    var newItems = MainQuery(sender).Where(f => addedFileKeys.Contains(f.FileKey)).ToList();
                    if (newItems.Any())
                    {
                        Dispatcher.BeginInvoke(new Action(() => AddItemsToCollection(newItems)));
                    }
                }
            }
        }

        private void DeleteItemsFromCollection(IList<long> fileKeys)
        {
            if (fileKeys.IsNullOrEmpty())
            {
                return;
            }

            // Matches by FileKey, then removes those same instances from a copy of Items, so
            // removal by default equality finds them. When nothing matches, Items and the view
            // stay as they are.
            List<LibraryItemViewModel> items = (from item in this.Items.OfType<LibraryItemViewModel>()
                                                where fileKeys.Contains(item.FileKey)
                                                select item).ToList();
            if (items.Any())
            {
                List<IMediaItem> collection = Items.ToList();
                if (collection.IsNullOrEmpty())
                {
                    return;
                }
                foreach (LibraryItemViewModel item in items)
                {
                    collection.Remove(item);
                }
                Items = collection;
                ReportPropertyChanged("Items");
                CreateCollectionView();
            }
        }

        private void AddItemsToCollection(IList<LibraryItemViewModel> items)
        {
            if (items.IsNullOrEmpty())
            {
                return;
            }

            // Items that are already in the list, by default equality, are skipped. New ones go to
            // the end, and the order the user sees comes from the sort of the rebuilt collection
            // view.
            List<IMediaItem> collection = Items.ToList();
            foreach (LibraryItemViewModel item in items)
            {
                if (!collection.Contains(item))
                {
                    collection.Add(item);
                }
            }
            Items = collection.ToList();
            ReportPropertyChanged("Items");
            CreateCollectionView();
        }

        public DataObject Create(IList items)
        {
            // Builds the drag data. Offline files give no path unless IsOneDriveFileOffline is
            // set, while every LibraryItemViewModel contributes its file key. For example, one
            // online item plus one offline item without that flag yields one path and two keys.
            DataObject data = new DataObject();
            var files = new StringCollection();
            var fileKeys = new FileKeyList();

            IEnumerable<IMediaItem> sourceItems = items.OfType<IMediaItem>();
            // When a ViewModeInfo is among the dragged items, the whole view is dragged, and that
            // replaces any other dragged items.
            if (items.OfType<ViewModeInfo>().FirstOrDefault() != null)
            {
                if (Items == null)
                {
                    // Items has not been loaded yet, so the query runs synchronously through
                    // Invoke, and sourceItems is only assigned once this call returns.
                    LibraryAdapter.Invoke(
                        medialibrary =>
                        {
                            var items2 = new List<LibraryItemViewModel>();
                            var query = MainQuery(medialibrary);
                            if (query != null)
                            {
                                items2 = query.ToList();
                            }

                            sourceItems = items2;
                        }, System.Windows.Threading.DispatcherPriority.Normal);
                }
                else
                {
                    sourceItems = Items;
                }
            }

            foreach (IMediaItem item in sourceItems)
            {
                if (!item.IsFileOffline)
                {
                    string drag = item.Uri.LocalPath;
                    files.Add(drag);
                }
                LibraryItemViewModel model = item as LibraryItemViewModel;
                if (model != null)
                {
                    fileKeys.Add(model.FileKey);
                    if (item.IsFileOffline && model.IsOneDriveFileOffline)
                    {
                        files.Add(item.Uri.LocalPath);
                    }
                }
            }

            // File keys are attached only when at least one library item was dragged.
            if (!fileKeys.Empty)
            {
                data.SetData(fileKeys);
            }
            // The shell ID list and the file drop list are set only when at least one local path
            // was collected.
            if (files.Count > 0)
            {
                data.SetData("Shell IDList Array", NativeMethods.CreateShellIDList(files));
                data.SetFileDropList(files);
            }

            // The event is tracked on every call, even when the data object ends up empty.
            GAnalyticsHelper.TrackEvent("Happend Screen", "General", "Handover files from NMB to applications", "Handover files from NMB to applications via D&D");
            return data;
        }
    }
}
