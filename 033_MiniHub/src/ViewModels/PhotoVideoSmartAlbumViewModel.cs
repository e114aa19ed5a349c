/*
 * View models for smart albums that list recently added or recently modified photos and videos.
 * The base class offers an All/Photos/Videos selector, built lazily, and takes the media kinds to
 * query from the current album context, falling back to that selector. The recent-album class
 * keeps a grouping-mode selection for each album type, saved in application settings. It turns
 * that selection through GetRecentlyTime into a cutoff on the added or modified time. A change to
 * any selector first records the new value and then calls UpdateData. RefreshItems runs the query
 * on the library adapter, orders it newest first and hands the list back through BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Data;
using MiniHub.Helper;
using MiniHub.Properties;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library.Core;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.Attributes;

namespace MiniHub.ViewModels
{
    public abstract class PhotoVideoSmartAlbumViewModelBase : SmartAlbumViewModelBase
    {
        /// <summary>
        /// Backing array for the default FilteringModes view; the order sets the selector's order,
        /// and All comes first so MoveCurrentToFirst selects it.
        /// </summary>
        readonly ImageVideoFilterModes[] rawFilterModes = { ImageVideoFilterModes.All, ImageVideoFilterModes.Photos, ImageVideoFilterModes.Videos };
        /// <summary>
        /// Set on each item-context change; null when the context is not a MiniHubSmartAlbum.
        /// </summary>
        private MiniHubSmartAlbum smartAlbum;

        /// <summary>
        /// A mode yields a kind only if that kind's browsing is enabled and the mode shares a bit
        /// with its flag, so the result can be empty.
        /// </summary>
        public override IEnumerable<string> MediaKindStrings
        {
            get
            {
                var filteringMode = (ImageVideoFilterModes)FilteringModes.CurrentItem;
                if (ArgumentProcessor.Instance.IsImageBrowsingSupported && (filteringMode & ImageVideoFilterModes.Photos) != default(ImageVideoFilterModes))
                    yield return MediaKind.Image.ToString();
                if (ArgumentProcessor.Instance.IsVideoBrowsingSupported && (filteringMode & ImageVideoFilterModes.Videos) != default(ImageVideoFilterModes))
                    yield return MediaKind.Video.ToString();
            }
        }

        /// <summary>
        /// An album context takes priority: it yields just its single MediaKind and ignores the
        /// filter selector. Without one, the kinds come from the selector exactly as in
        /// MediaKindStrings.
        /// </summary>
        protected override IEnumerable<MediaKind> MediaKinds
        {
            get
            {
                if (this.smartAlbum != null)
                {
                    yield return this.smartAlbum.MediaKind;
                    yield break;
                }

                var filteringMode = (ImageVideoFilterModes)FilteringModes.CurrentItem;
                if (ArgumentProcessor.Instance.IsImageBrowsingSupported && (filteringMode & ImageVideoFilterModes.Photos) != default(ImageVideoFilterModes))
                    yield return MediaKind.Image;
                if (ArgumentProcessor.Instance.IsVideoBrowsingSupported && (filteringMode & ImageVideoFilterModes.Videos) != default(ImageVideoFilterModes))
                    yield return MediaKind.Video;
            }
        }

        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            base.OnItemContextChanged(oldValue, newValue);
            // Caches the context after the base handler has run, so MediaKinds reflects the new
            // album from here on.
            this.smartAlbum = this.ItemContext as MiniHubSmartAlbum;
        }

        protected override string ContentType
        {
            get
            {
                // Only the first kind decides, so a view that yields both Image and Video reports
                // the image content type.
                if (this.MediaKinds.First() == MediaKind.Image)
                    return "ContentType.Image";

                return "ContentType.Video";
            }
        }

        public override bool IsMediaFilterSupported
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Built on first access. The CurrentChanged handler is attached only after
        /// MoveCurrentToFirst, so that initial positioning does not trigger UpdateData.
        /// </summary>
        public virtual System.ComponentModel.ICollectionView FilteringModes
        {
            get
            {
                if (this.filteringModes == null)
                {
                    this.filteringModes = CollectionViewSource.GetDefaultView(this.rawFilterModes);
                    this.filteringModes.MoveCurrentToFirst();
                    this.filteringModes.CurrentChanged += this.filteringModes_CurrentChanged;
                    // Records the starting selection so the handler can tell a real change from a
                    // repeated notification.
                    this.currentFilterMode = (ImageVideoFilterModes)this.filteringModes.CurrentItem;
                }

                return this.filteringModes;
            }
        }
        ICollectionView filteringModes = null;
        ImageVideoFilterModes currentFilterMode = ImageVideoFilterModes.All;

        private void filteringModes_CurrentChanged(object sender, System.EventArgs e)
        {
            // Skips UpdateData when the current item is the same mode as before, for example when
            // it is re-set to its existing value.
            if (this.currentFilterMode == (ImageVideoFilterModes)this.filteringModes.CurrentItem)
                return;

            this.currentFilterMode = (ImageVideoFilterModes)this.filteringModes.CurrentItem;
            this.UpdateData();
        }
    }

    [ExportViewModel("MainViewMode.PhotoVideoRecentlySmartAlbum")]
    public class PhotoVideoRecentlySmartAlbumViewModel : PhotoVideoSmartAlbumViewModelBase
    {
        /// <summary>
        /// Each album type has its own array because CollectionViewSource.GetDefaultView returns
        /// one shared view per collection instance. Separate arrays give the added and modified
        /// selectors independent current items.
        /// </summary>
        readonly ImageVideoFilterModes[] rawFilterModes1 = { ImageVideoFilterModes.All, ImageVideoFilterModes.Photos, ImageVideoFilterModes.Videos };
        readonly ImageVideoFilterModes[] rawFilterModes2 = { ImageVideoFilterModes.All, ImageVideoFilterModes.Photos, ImageVideoFilterModes.Videos };
        private ICollectionView addedFilteringModes = null;
        private ICollectionView modifiedFilteringModes = null;
        ImageVideoFilterModes addedFilterMode = ImageVideoFilterModes.All;
        ImageVideoFilterModes modifiedFilterMode = ImageVideoFilterModes.All;

        /// <summary>
        /// The virtual Init and the settings properties it reads touch only Settings.Default and
        /// this object's own views. Derived overrides therefore work before the derived constructor
        /// body has run.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public PhotoVideoRecentlySmartAlbumViewModel()
        {
            this.Init();

        }

        /// <summary>
        /// Reading returns the saved grouping mode. Setting it saves the settings to disk at once,
        /// so the choice outlives the session.
        /// </summary>
        protected virtual RecentlySmartAlbumGroupingMode SmartAlbumRecentlyAdded
        {
            get { return Settings.Default.SmartAlbumRecentlyAdded; }
            set
            {
                Settings.Default.SmartAlbumRecentlyAdded = value;
                Settings.Default.Save();
            }
        }

        protected virtual RecentlySmartAlbumGroupingMode SmartAlbumRecentlyModified
        {
            get { return Settings.Default.SmartAlbumRecentlyModified; }
            set
            {
                Settings.Default.SmartAlbumRecentlyModified = value;
                Settings.Default.Save();
            }
        }

        public override System.ComponentModel.ICollectionView FilteringModes
        {
            get
            {
                // Picks the selector that matches the album type. OnItemContextChanged raises a
                // change for this property so that bindings switch selectors when the type
                // changes.
                if (this.MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.RecentlyAdded)
                {
                    return this.AddedFilteringModes;
                }
                else if (this.MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.RecentlyModified)
                {
                    return this.ModifiedFilteringModes;
                }
                else
                {
                    // Any other album type gets the default view of rawFilterModes2. That is the
                    // same view that ModifiedFilteringModes wraps, but this path attaches no
                    // handler.
                    return CollectionViewSource.GetDefaultView(this.rawFilterModes2);
                }
            }
        }

        /// <summary>
        /// Same lazy pattern as the base FilteringModes. The handler is attached after the initial
        /// move, and addedFilterMode holds the last mode seen.
        /// </summary>
        private ICollectionView AddedFilteringModes
        {
            get
            {
                if (this.addedFilteringModes == null)
                {
                    this.addedFilteringModes = CollectionViewSource.GetDefaultView(this.rawFilterModes1);
                    this.addedFilteringModes.MoveCurrentToFirst();
                    this.addedFilteringModes.CurrentChanged += this.addedFilteringModes_CurrentChanged;
                    this.addedFilterMode = (ImageVideoFilterModes)this.addedFilteringModes.CurrentItem;
                }

                return this.addedFilteringModes;
            }
        }

        private void addedFilteringModes_CurrentChanged(object sender, System.EventArgs e)
        {
            if (this.addedFilterMode == (ImageVideoFilterModes)this.addedFilteringModes.CurrentItem)
                return;

            this.addedFilterMode = (ImageVideoFilterModes)this.addedFilteringModes.CurrentItem;
            this.UpdateData();
        }

        /// <summary>
        /// Mirror of AddedFilteringModes for the recently-modified album. It has its own array,
        /// view and remembered mode.
        /// </summary>
        private ICollectionView ModifiedFilteringModes
        {
            get
            {
                if (this.modifiedFilteringModes == null)
                {
                    this.modifiedFilteringModes = CollectionViewSource.GetDefaultView(this.rawFilterModes2);
                    this.modifiedFilteringModes.MoveCurrentToFirst();
                    this.modifiedFilteringModes.CurrentChanged += this.modifiedFilteringModes_CurrentChanged;
                    this.modifiedFilterMode = (ImageVideoFilterModes)this.modifiedFilteringModes.CurrentItem;
                }

                return this.modifiedFilteringModes;
            }
        }

        private void modifiedFilteringModes_CurrentChanged(object sender, System.EventArgs e)
        {
            if (this.modifiedFilterMode == (ImageVideoFilterModes)this.modifiedFilteringModes.CurrentItem)
                return;

            this.modifiedFilterMode = (ImageVideoFilterModes)this.modifiedFilteringModes.CurrentItem;
            this.UpdateData();
        }


        /// <summary>
        /// Builds the grouping selector from the RecentlySmartAlbumGroupingMode values and
        /// positions it on the saved mode for the current album type. The handler is attached last
        /// so that this positioning does not save anything or reload.
        /// </summary>
        protected virtual void Init()
        {
            this.MediaItemsView = typeof(RecentlySmartAlbumGroupingMode)
                .CreateViewFromEnum();

            if (this.MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.RecentlyAdded)
                this.MediaItemsView.MoveCurrentTo(this.SmartAlbumRecentlyAdded);
            else if (this.MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.RecentlyModified)
                this.MediaItemsView.MoveCurrentTo(this.SmartAlbumRecentlyModified);

            this.MediaItemsView.CurrentChanged += this.mediaItemsView_CurrentChanged;
        }

        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            base.OnItemContextChanged(oldValue, newValue);
            // Update FilteringModes
            base.ReportPropertyChanged("FilteringModes");
        }

        protected System.ComponentModel.ICollectionView MediaItemsView { get; set; }

        public override System.ComponentModel.ICollectionView CommonFilterCollectionView
        {
            get
            {
                return this.MediaItemsView;
            }
        }

        /// <summary>
        /// Saves the newly chosen grouping mode under the current album type and reloads, but only
        /// when it differs from the saved value. Moving the view to the saved value, as
        /// RefreshItems and GetItemsCount do, therefore causes no extra reload. Other album types
        /// are ignored.
        /// </summary>
        void mediaItemsView_CurrentChanged(object sender, System.EventArgs e)
        {
            var newValue = (RecentlySmartAlbumGroupingMode)this.MediaItemsView.CurrentItem;
            if (this.MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.RecentlyAdded)
            {
                if (newValue != this.SmartAlbumRecentlyAdded)
                {
                    this.SmartAlbumRecentlyAdded = newValue;
                    this.UpdateData();
                }
            }
            else if (this.MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.RecentlyModified)
            {
                if (newValue != this.SmartAlbumRecentlyModified)
                {
                    this.SmartAlbumRecentlyModified = newValue;
                    this.UpdateData();
                }
            }
        }

        protected override IQueryable<File> PrefixFilter(IQueryable<File> files)
        {
            // Every media kind of the view is used, so with the All filter and both kinds
            // supported images and videos pass here. The kinds are copied to a local list so the
            // query compares against plain values.
            var mediaKindStrings = this.MediaKinds.Select(kind => kind.ToString()).ToList();
            var files1 = files.Where(file => mediaKindStrings.Contains(file.MediaKindString));

            // Both branches compute the cutoff once, while the query is built, so the query
            // compares against a fixed point in time. For example, if GetRecentlyTime returns a
            // time T, the recently-added album keeps files whose RecordAddedTime is at or after T.
            switch (this.MiniHubSmartAlbum.SmartAlbumType)
            {
                case MiniHubSmartAlbumType.RecentlyAdded:
                    var recentlyDate = GetRecentlyTime((RecentlySmartAlbumGroupingMode)this.MediaItemsView.CurrentItem);
                    return files1.Where(f => f.RecordAddedTime >= recentlyDate);
                case MiniHubSmartAlbumType.RecentlyModified:
                    var recentlyDate1 = GetRecentlyTime((RecentlySmartAlbumGroupingMode)this.MediaItemsView.CurrentItem);
                    return files1.Where(f => f.FileModificationTime >= recentlyDate1);
            }
            // Reached for any album type other than the two recent types.
            throw new InvalidOperationException();
        }

        protected override void RefreshItems()
        {
            // Restores the grouping selector to the saved mode before querying. Any type other
            // than RecentlyAdded uses the modified setting here.
            if (this.MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.RecentlyAdded)
                this.MediaItemsView.MoveCurrentTo(this.SmartAlbumRecentlyAdded);
            else
                this.MediaItemsView.MoveCurrentTo(this.SmartAlbumRecentlyModified);

            // The query runs inside the adapter callback. QueryFinished sits in finally, so it is
            // called even when the lookup or the query throws.
            this.LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                try
                {
                    this.QueryStarted();
                    if (this.MiniHubSmartAlbum.SmartAlbum == null)
                    {
                        // The smart album entity is looked up once and cached on the album model.
                        // RecentlyAdded matches AlbumType 1, and any other type matches AlbumType
                        // 2.
                        var type = this.MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.RecentlyAdded ? 1 : 2;
                        this.MiniHubSmartAlbum.SmartAlbum = mediaLibrary.Entities.SmartAlbum.Where(al => al.AlbumType == type).FirstOrDefault();
                    }
                    IOrderedQueryable<Elnolin.Sdk.ViewModels.LibraryItemViewModel> items = null;
                    switch (this.MiniHubSmartAlbum.SmartAlbumType)
                    {
                        case MiniHubSmartAlbumType.RecentlyAdded:
                            items = this.BaseQuery(mediaLibrary).OrderByDescending(item => item.ItemImportTime);
                            break;
                        case MiniHubSmartAlbumType.RecentlyModified:
                            items = this.BaseQuery(mediaLibrary).OrderByDescending(item => item.FileModificationTime);
                            break;
                    }

                    if (items != null)
                    {
                        // The results are materialized here, on the adapter callback, so only a
                        // finished list passes to BeginInvoke for ResetCollectionWithItems. For
                        // any other album type items stays null and the collection is left
                        // unchanged.
                        var loadedItems = items.ToList();
                        this.BeginInvoke(() => this.ResetCollectionWithItems(loadedItems));
                    }
                }
                finally
                {
                    this.QueryFinished();
                }
            });
        }

        public override int GetItemsCount(MediaLibrary mediaLibrary, object oldContext, object newContext)
        {
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");

            // Temporarily swaps in the new context so that the base count uses its album type and
            // saved grouping. newContext must be a MiniHubSmartAlbum, because the result of the
            // cast is dereferenced.
            this.MiniHubSmartAlbum = newContext as MiniHubSmartAlbum;

            if (this.MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.RecentlyAdded)
                this.MediaItemsView.MoveCurrentTo(this.SmartAlbumRecentlyAdded);
            else
                this.MediaItemsView.MoveCurrentTo(this.SmartAlbumRecentlyModified);

            var result = base.GetItemsCount(mediaLibrary, oldContext, newContext);
            // Afterwards the album is set back from oldContext rather than from the value held
            // before the call. The grouping selector keeps the position set for the new context.
            this.MiniHubSmartAlbum = oldContext as MiniHubSmartAlbum;

            return result;
        }

        protected override void OnFilesChanged(IEnumerable<Elnolin.Sdk.ViewModels.LibraryItemViewModel> addedItems, IEnumerable<Elnolin.Sdk.ViewModels.LibraryItemViewModel> modifiedItems)
        {
            if (addedItems == null)
                throw new ArgumentNullException("addedItems");
            if (modifiedItems == null)
                throw new ArgumentNullException("modifiedItems");

            var albumItems = this.AlbumItems;
            // The recently-added album takes both added and modified items; Union removes
            // duplicates, so an item in both lists appears once. Every other type takes only the
            // modified items.
            var newItems = this.MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.RecentlyAdded ? addedItems.Union(modifiedItems) : modifiedItems;

            if (!newItems.IsNullOrEmpty())
            {
                // ToList fixes the not-yet-present check against the album as it was before any
                // additions. For example, with added {A,B}, modified {B,C} and an album holding
                // {C}, the union is {A,B,C} and only A and B are appended.
                var distinctItems = newItems.Where(item => !albumItems.Contains(item)).ToList();
                foreach (var item in distinctItems)
                    albumItems.Add(item);
            }
        }

        protected override void OnExternalMediaLibraryUpdated()
        {
            base.OnExternalMediaLibraryUpdated();
            // An outside library change reruns the whole query, so the list and the cached smart
            // album entity are rebuilt from the library.
            this.RefreshItems();
        }
    }

    [ExportViewModel("MainViewMode.PhotoRecentlySmartAlbum")]
    public class PhotoRecentlySmartAlbumViewModel : PhotoVideoRecentlySmartAlbumViewModel
    {
        /// <summary>
        /// The photo album overrides both grouping settings with its own keys, so its grouping
        /// choices are saved separately from the combined photo and video album. The video album
        /// keeps the combined keys.
        /// </summary>
        protected override RecentlySmartAlbumGroupingMode SmartAlbumRecentlyAdded
        {
            get { return Settings.Default.SmartPhotoAlbumRecentlyAdded; }
            set
            {
                Settings.Default.SmartPhotoAlbumRecentlyAdded = value;
                Settings.Default.Save();
            }
        }

        protected override RecentlySmartAlbumGroupingMode SmartAlbumRecentlyModified
        {
            get { return Settings.Default.SmartPhotoAlbumRecentlyModified; }
            set
            {
                Settings.Default.SmartPhotoAlbumRecentlyModified = value;
                Settings.Default.Save();
            }
        }

        public PhotoRecentlySmartAlbumViewModel()
        {
        }
    }

    [ExportViewModel("MainViewMode.VideoRecentlySmartAlbum")]
    public class VideoRecentlySmartAlbumViewModel : PhotoVideoRecentlySmartAlbumViewModel
    {
        public VideoRecentlySmartAlbumViewModel()
        {
        }
    }
}
