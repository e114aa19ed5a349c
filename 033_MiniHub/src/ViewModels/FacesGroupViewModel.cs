/*
 * Shows the media items of one album group, such as a person or place group, and keeps that list
 * current as the library changes. OnItemContextChanged reads the IAlbum context and stores its key
 * and type. It then runs MainQuery and TitleQuery through the library adapter and posts the sorted
 * items and the joined title to the Dispatcher. Later, file change events patch Items by file key,
 * while folder-index changes and external library updates rerun the whole query through
 * UpdateQuery. Items is always replaced by a new list and announced with an "Items" change, never
 * edited in place. ImagePlacesViewModel reuses all of this and supplies only a place-name title
 * query.
 */
namespace MiniHub.ViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Input;

    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.MediaLibrary.FolderManagement;
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.Library;
    using Ellemex.Library.Converters;
    using Ellemex.MediaLibrary;
    using Elnolin.Sdk;
    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.Converters;
    using Elnolin.Sdk.Helper;
    using Elnolin.Sdk.Resources;
    using Elnolin.Sdk.ViewModels;

    using LibraryItemViewModel = Elnolin.Sdk.ViewModels.LibraryItemViewModel;
    using System.Windows.Controls;
    using MiniHub.Helper;
    using MiniHub.Views;
    using System.ComponentModel;

    #region FacesGroupViewModel

    [ExportViewModel(@"MainViewMode.FacesGroup")]
    public partial class FacesGroupViewModel : CommandsViewModelBase, IBrowsingViewModel, ISelectionProvider, ISelectedItemsProvider, IDragDataProvider, IItemInfoSupportingViewModel
    {
        /// <summary>
        /// Never null: it starts as the shared empty list and SetSelectedItems swaps a null
        /// argument for that same list, so the Count checks in the selection properties need no
        /// null guard.
        /// </summary>
        private IList<IUIMediaItem> selectedItems = MainViewModelBase.EmptyItemsList;
        /// <summary>
        /// Backing value for Title, set only on the Dispatcher after the title query of
        /// OnItemContextChanged completes; it is empty when the query returns no names.
        /// </summary>
        private string title = string.Empty;

        /// <summary>
        /// The wrapper is handed UpdateQuery as its callback, and the folder subscription feeds
        /// LibraryAdapter_IndexedFoldersChanged, so both paths end in a full re-query.
        /// </summary>
        protected FacesGroupViewModel()
        {
            MediaLibraries.LocalLibrary.IndexedFoldersChanged += this.LibraryAdapter_IndexedFoldersChanged;
            this.coreSettings = new CoreSettingsWrapper(this.UpdateQuery);
        }

        /// <summary>
        /// Deleted, modified and added files are each checked on their own, so one event can post
        /// several updates. Queries run on the calling thread, while every change to Items is
        /// posted to the Dispatcher and applied in the order it was posted.
        /// </summary>
        protected override void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
            if (e == null || sender == null)
            {
                return;
            }

            if (e.Deleted.Any())
            {
                // Keys are copied into a list before posting, so the queued action does not
                // enumerate the event arguments later.
                List<long> deletedFileKeys = e.Deleted.Select(f => f.PKFile).ToList();
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.DeleteItemsFromCollection(deletedFileKeys);
                }));
            }

            if (e.Modified.Any())
            {
                //Hidden images and Recycle bin images
                if (e.Modified.Any(f => f.ChangedProperties.Contains("IsHidden") || (f.ChangedProperties.Contains("StateInternal") && f.IsRemovedChanged)))
                {
                    List<long> deletedFileKeys = e.Modified.Where(f => f.IsRemoved || (f.IsHidden == true)).Select(f => f.PKFile).ToList();
                    if (deletedFileKeys.Any())
                    {
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.DeleteItemsFromCollection(deletedFileKeys);
                        }));
                    }


                    // Every visible modified file lands here, including files already shown;
                    // AddItemsToCollection skips keys already in Items, so these do not appear
                    // twice.
                    List<long> addedFileKeys = e.Modified.Where(f => !f.IsRemoved && f.IsHidden == false).Select(f => f.PKFile).ToList();
                    if (addedFileKeys.Any())
                    {
                        // Going through MainQuery means only files that belong to this group come
                        // back; if none do, nothing is posted.
                        List<LibraryItemViewModel> newItems = MainQuery(sender).Where(f => addedFileKeys.Contains(f.FileKey)).ToList();
                        if (newItems.Any())
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.AddItemsToCollection(newItems);
                            }));
                        }
                    }
                }
            }

            if (e.Added.Any())
            {
                // New files that are already removed or hidden are skipped, which mirrors the
                // filter used for modified files.
                List<long> addedFileKeys = e.Added.Where(f => !f.IsRemoved && f.IsHidden == false).Select(f => f.PKFile).ToList();
                if (addedFileKeys.Any())
                {
                    List<LibraryItemViewModel> newItems = MainQuery(sender).Where(f => addedFileKeys.Contains(f.FileKey)).ToList();
                    if (newItems.Any())
                    {
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.AddItemsToCollection(newItems);
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Builds a copy without the listed keys and reassigns Items, so bindings receive a new
        /// collection. Nothing happens when the key list is null or empty, or when Items has not
        /// been loaded yet.
        /// </summary>
        private void DeleteItemsFromCollection(IList<long> fileKeys)
        {
            if (fileKeys == null || !fileKeys.Any())
            {
                return;
            }

            if (this.Items != null)
            {
                List<LibraryItemViewModel> items = this.Items.ToList();
                List<LibraryItemViewModel> deletedItems = this.Items.Where(item => fileKeys.Contains(item.FileKey)).ToList();
                foreach (LibraryItemViewModel deletedItem in deletedItems)
                {
                    items.Remove(deletedItem);
                }

                this.Items = items;
                this.ReportPropertyChanged("Items");
            }
        }

        /// <summary>
        /// Items whose FileKey is already present are skipped. New ones are appended after the
        /// existing entries, so they are not placed by creation time the way the initial load
        /// orders them. A null Items is treated as an empty list.
        /// </summary>
        private void AddItemsToCollection(IList<LibraryItemViewModel> items)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            List<LibraryItemViewModel> newItems = this.Items?.ToList() ?? new List<LibraryItemViewModel>();
            List<long> fileKeys = newItems.Select(f => f.FileKey).ToList();

            List<LibraryItemViewModel> addedItems = items.Where(item => !fileKeys.Contains(item.FileKey)).ToList();
            foreach (LibraryItemViewModel addedItem in addedItems)
            {
                // In person groups each new face item takes the current shared thumbnail setting,
                // so it matches the items already shown.
                if (this.AlbumType == AlbumType.PersonGroup)
                {
                    (addedItem as FaceItemViewModel).UseFaceThumbnail = FaceBrowsingViewModel.ShowFaceThumbnail;
                }

                newItems.Add(addedItem);
            }

            this.Items = newItems;
            this.ReportPropertyChanged("Items");
        }


        /// <summary>
        /// A full reload happens when any folder changed, or when an added or removed folder scans
        /// video. For example, adding a folder that scans only images causes no reload. The reload
        /// is posted so that UpdateQuery starts on the Dispatcher thread.
        /// </summary>
        private void LibraryAdapter_IndexedFoldersChanged(object sender, IndexedFoldersChangedEventArgs e)
        {
            if (e.Result.ChangedFolders.Any() || e.Result.NewFolders.Any(item => item.ScannedMediaKindsStrings.Contains(@"video")) || e.Result.RemovedFolders.Any(item => item.ScannedMediaKindsStrings.Contains(@"video")))
            {
                Dispatcher.BeginInvoke(new Action(() => this.UpdateQuery()));
            }
        }
        #region Overrides

        public override ISelectedItemsProvider SelectedItemsProvider => this;

        public override string SearchEmptyText => Strings.IDS_MEDIAITEM_SEARCHEMPTY;

        #endregion

        #region Properties

        /// <summary>
        /// Set from the album's AlbumKey whenever the context changes; ImagePlacesViewModel filters
        /// its mappings by this key.
        /// </summary>
        protected long GroupKey { get; set; }

        public AlbumType AlbumType { get; set; }

        public IEnumerable<LibraryItemViewModel> Items { get; private set; }

        protected override LibraryAdapter LibraryAdapter => MediaLibraries.LocalLibrary;

        protected override string ContentType => @"ContentType.Image";

        public override string Title => this.title;

        public override bool IsBrowsingView => false;

        /// <summary>
        /// Only meaningful for person groups: otherwise the getter returns false and the setter
        /// does nothing. Setting it writes the shared FaceBrowsingViewModel.ShowFaceThumbnail,
        /// pushes the value to every item, and raises FaceItemSize because that size depends on
        /// this flag.
        /// </summary>
        public bool UseFaceThumbnail
        {
            get { return this.AlbumType != AlbumType.PersonGroup ? false : FaceBrowsingViewModel.ShowFaceThumbnail; }
            set
            {
                if (this.AlbumType != AlbumType.PersonGroup)
                    return;

                FaceBrowsingViewModel.ShowFaceThumbnail = value;
                foreach (var item in this.Items)
                {
                    (item as FaceItemViewModel).UseFaceThumbnail = value;
                }
                this.ReportPropertyChanged("FaceItemSize");
                this.ReportPropertyChanged("UseFaceThumbnail");
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// The context must be an IAlbum. Both queries run in one library callback, and items are
        /// ordered newest first. The two Dispatcher posts run in order, so IsLoading turns false
        /// only after Items has been set.
        /// </summary>
        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            var album = (IAlbum)this.ItemContext;

            this.GroupKey = album.AlbumKey;
            this.AlbumType = album.Type;

            this.IsLoading = true;
            LibraryAdapter.BeginInvoke((MediaLibrary medialibrary) =>
            {
                var items = MainQuery(medialibrary).OrderByDescending(item => item.ItemCreationTime).ToList();
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    UpdateCollection(items);
                    this.Items = items;
                    ReportPropertyChanged("Items");
                }));

                // Names are sorted and then joined with single spaces; for example "Rome" and
                // "Paris" become "Paris Rome".
                List<string> groupTitle = this.TitleQuery(medialibrary).OrderBy(name => name).ToList();
                Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (groupTitle.Count > 0)
                        {
                            this.title = groupTitle.Aggregate((s1, s2) => s1 + " " + s2);
                        }
                        else
                        {
                            this.title = string.Empty;
                        }

                        this.ReportPropertyChanged("Title");
                        this.IsLoading = false;
                    }));
            });
        }

        /// <summary>
        /// Builds drag data from the given items. Each item adds its local path to the file-drop
        /// list, and library items also add their FileKey. If a ViewModeInfo is among the items,
        /// the whole list is dragged instead. Each format is set only when it has entries, and a
        /// null argument yields an empty DataObject.
        /// </summary>
        public DataObject Create(IList items)
        {
            if (items == null)
            {
                return new DataObject();
            }

            var result = new DataObject();
            var fileDrop = new StringCollection();
            var keyList = new FileKeyList();

            var sourceItems = items.OfType<IMediaItem>();
            if ((items.OfType<ViewModeInfo>().FirstOrDefault()) != null)
            {
                if (this.Items == null)
                {
                    // The list is read right after this block, so the query has to be complete
                    // when Invoke returns; it runs only when Items has not been loaded.
                    LibraryAdapter.Invoke(medialibrary =>
                        {
                            sourceItems = MainQuery(medialibrary).ToList();
                        });
                }
                else
                {
                    sourceItems = this.Items;
                }
            }

            foreach (IMediaItem item in sourceItems)
            {
                string path = item.Uri.LocalPath;

                fileDrop.Add(path);
                var mediaItemSource = item as LibraryItemViewModel;
                if (mediaItemSource != null)
                {
                    keyList.Add(mediaItemSource.FileKey);
                }
            }

            if (!keyList.Empty)
            {
                result.SetData(keyList);
            }

            if (fileDrop.Count > 0)
            {
                result.SetFileDropList(fileDrop);
            }

            return result;
        }

        /// <summary>
        /// The value is stored first, then ISelectionProvider subscribers are told, and then
        /// "SelectedItems" is raised, which the PropertyDependency attributes tie to the derived
        /// selection properties.
        /// </summary>
        public void SetSelectedItems(IList<IUIMediaItem> value)
        {
            this.selectedItems = value ?? MainViewModelBase.EmptyItemsList;
            this.selectionChanged(this, EventArgs.Empty);
            this.ReportPropertyChanged("SelectedItems");
        }

        [PropertyDependency("SelectedItems")]
        public IUIMediaItem SelectedItem => this.selectedItems.FirstOrDefault();

        public IEnumerable SelectedItems => this.selectedItems;

        [PropertyDependency("SelectedItems")]
        public bool IsSingleSelection => this.selectedItems.Count == 1;

        [PropertyDependency("SelectedItems")]
        public bool IsEmptySelection => this.selectedItems.Count == 0;

        #endregion

        /// <summary>
        /// Each read returns a new command object, and running it switches to the image albums
        /// view.
        /// </summary>
        public override ICommand OverviewCommand => new GenericCommand()
        {
            ExecuteCallback = delegate (object a)
            {
                MainView.TrySelectView(@"MiniHubSpecificViewMode.ImageAlbums");
            }
        };

        /// <summary>
        /// The handler is attached only while the view is active and is detached in OnDeactivated.
        /// </summary>
        protected override void OnActivated()
        {
            SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate += this.ExternalMediaLibraryUpdateReceived;
        }

        /// <summary>
        /// Besides detaching, deactivation clears the main view model's IsAddSelection flag, so no
        /// pending add-selection outlives this view.
        /// </summary>
        protected override void OnDeactivated()
        {
            SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate -= this.ExternalMediaLibraryUpdateReceived;

            var mainViewModel = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();
            mainViewModel.IsAddSelection = false;
        }

        /// <summary>
        /// While an add-selection is in progress and this view is active, one update is consumed:
        /// the flag is cleared and no reload happens. Any other update reloads the whole list.
        /// </summary>
        private void ExternalMediaLibraryUpdateReceived(object sender, EventArgs e)
        {
            var mainViewModel = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();
            if (mainViewModel.IsAddSelection && this.IsActive)
            {
                mainViewModel.IsAddSelection = false;
                return;
            }

            this.UpdateQuery();
        }

        /// <summary>
        /// Re-runs MainQuery on the library thread, with QueryStarted and QueryFinished around it
        /// even if the query throws. Results are posted only when they differ element by element
        /// from the current Items, so an unchanged list is not rebound.
        /// </summary>
        private void UpdateQuery()
        {
            LibraryAdapter.BeginInvoke((MediaLibrary medialibrary) =>
                {
                    List<LibraryItemViewModel> items;
                    try
                    {
                        this.QueryStarted();
                        items = MainQuery(medialibrary).ToList();
                        if (this.Items == null || !items.SequenceEqual(this.Items))
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.UpdateCollection(items);
                                this.Items = items;
                                ReportPropertyChanged("Items");
                            }));
                        }
                    }
                    finally
                    {
                        this.QueryFinished();
                    }
                });
        }

        /// <summary>
        /// Applies the shared face-thumbnail setting to every item when the group is a person
        /// group; otherwise, or for a null collection, nothing changes.
        /// </summary>
        private void UpdateCollection(IEnumerable<LibraryItemViewModel> collection)
        {
            if (collection != null)
            {
                foreach (var item in collection)
                {
                    if (this.AlbumType == AlbumType.PersonGroup)
                    {
                        (item as FaceItemViewModel).UseFaceThumbnail = FaceBrowsingViewModel.ShowFaceThumbnail;
                    }
                }
            }
        }

        bool ISelectedItemsProvider.CanSingleSelect => true;

        IEnumerable ISelectionProvider.SelectedItems => this.SelectedItems;

        #region ISelectionProvider
        bool ISelectionProvider.IsSingleSelection => this.IsSingleSelection;

        bool ISelectionProvider.IsEmptySelection => this.IsEmptySelection;

        SelectionSource ISelectionProvider.SelectionSource => SelectionSource.UI;

        IEnumerable ISelectionProvider.Items => this.Items;

        GroupDescription ISelectionProvider.Description => null;

        SortDescription? ISelectionProvider.SortDescription => null;

        /// <summary>
        /// It starts with an empty handler, so it is never null when SetSelectedItems invokes it,
        /// even with no subscribers.
        /// </summary>
        private event EventHandler selectionChanged = (sender, e) => { return; };

        event EventHandler ISelectionProvider.SelectionChanged
        {
            add { this.selectionChanged += value; }
            remove { this.selectionChanged -= value; }
        }
        #endregion

        #region ThumbnailSizeProperties

        /// <summary>
        /// Resolved once when the instance is created; its ThumbnailSize drives FaceItemSize.
        /// </summary>
        private readonly IMainViewModel mainViewModel = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
        private readonly MultiplyConverter multiplyConverter = new MultiplyConverter();
        private readonly ThumbnailHeightConverter thumbnailHeightConverter = new ThumbnailHeightConverter();
        private CoreSettingsWrapper coreSettings;

        /// <summary>
        /// FaceItemSize is derived from the thumbnail size, so bindings must re-read it whenever
        /// that size changes.
        /// </summary>
        protected override void OnThumbnailSizeChanged(int newValue)
        {
            this.ReportPropertyChanged("FaceItemSize");
        }

        /// <summary>
        /// In face mode the width is the thumbnail size and the height is that size scaled by
        /// FaceItemWidthToHeightFactor. Otherwise the width is size plus 10 and the height comes
        /// from the thumbnail height converter at that width. For example, a size of 100 without
        /// face thumbnails gives a width of 110.
        /// </summary>
        public Size FaceItemSize
        {
            get
            {
                int size = this.mainViewModel.ThumbnailSize;
                int width = this.UseFaceThumbnail ? size : (size + 10);
                object height = this.UseFaceThumbnail ? this.multiplyConverter.Convert(size, typeof(FacesGroupViewModel), FaceBrowsingView.FaceItemWidthToHeightFactor, CultureInfo.CurrentCulture) : this.thumbnailHeightConverter.Convert(size + 10, typeof(FacesGroupViewModel), 0, CultureInfo.CurrentCulture);

                return new Size(width, (double)height);
            }
        }

        #endregion
    }

    #endregion

    #region ImagePlacesViewModel

    /// <summary>
    /// A place group shown with the same machinery as a face group; only the title source differs.
    /// </summary>
    [ExportViewModel(@"MainViewMode.ImpagePlacesGroup")]
    public class ImagePlacesViewModel : FacesGroupViewModel
    {
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        protected override IQueryable<string> TitleQuery(MediaLibrary mediaLibrary)
        {
            // Selects the group's mappings by GroupKey and pairs each with the place whose PKPlace
            // equals the mapping's FKPerson column. It returns the display names, which
            // OnItemContextChanged sorts and joins into the title.
            return from mapping in mediaLibrary.Entities.FaceGroupPerson
                   from place in mediaLibrary.Entities.Place
                   where mapping.FKGroup == this.GroupKey
                   where place.PKPlace == mapping.FKPerson
                   select place.DisplayName;
        }
    }

    #endregion
}
