/*
 * Views for recently added or recently modified photo and video smart albums, created fresh per
 * request. The base view holds two settings entries, one for added and one for modified albums. It
 * copies the matching entry's thumbnail size into ViewThumbnailSize, choosing the entry from the
 * current album's smart album type. This is recomputed on load, whenever the view model's
 * ItemContext changes, and whenever the view model's ThumbnailSize changes, which is watched
 * through a PropertyBinding released by Dispose. Subclass constructors fill AddedSetting,
 * ModifiedSetting and DataContext, all of which the handlers read after loading.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Ellemex.Framework.MediaLibrary;
using MiniHub.Helper;
using MiniHub.ViewModels;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Ellemex.Library;

namespace MiniHub.Views
{
    /// <summary>
    /// File "PhotoVideoRecentlySmartAlbumView.xaml".
    /// </summary>
    [ExportViewAttribute("MainViewMode.PhotoVideoRecentlySmartAlbum")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class PhotoVideoRecentlySmartAlbumView : CommonBrowsingView2, IDisposable
    {
        /// <summary>
        /// Rewritten by UpdateThumbnailSize each time it sees a MiniHubSmartAlbum context.
        /// </summary>
        public static readonly DependencyProperty AlbumTypeProperty =
            DependencyProperty.Register("AlbumType", typeof(SmartAlbumType), typeof(PhotoVideoRecentlySmartAlbumView));

        /// <summary>
        /// Registered without metadata, so it holds 0.0 until UpdateThumbnailSize first finds an
        /// added or modified album.
        /// </summary>
        public static readonly DependencyProperty ViewThumbnailSizeProperty =
            DependencyProperty.Register(
                "ViewThumbnailSize", typeof(double), typeof(PhotoVideoRecentlySmartAlbumView));

        /// <summary>
        /// Watches the view model's ThumbnailSize; it is created in self_Loaded and released in
        /// Dispose.
        /// </summary>
        PropertyBinding<int> thumbnailSize;
        DependencyPropertyDescriptor itemContextPropertyDescriptor;

        /// <summary>
        /// Get the setting for added date smart album.
        /// </summary>
        public ViewSetting AddedSetting { get; protected set; }

        /// <summary>
        /// Get the setting for updated date smart album.
        /// </summary>
        public ViewSetting ModifiedSetting { get; protected set; }

        public PhotoVideoRecentlySmartAlbumView()
        {
            InitializeComponent();
            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
        }

        void self_Loaded(object sender, RoutedEventArgs e)
        {
            // Listens for ItemContext changes on the current DataContext; the direct call that
            // follows covers the album already present at load.
            ItemContextPropertyDescriptor.AddValueChanged(DataContext, ItemContextChanged);

            UpdateThumbnailSize();

            // Any change to the view model's ThumbnailSize re-runs UpdateThumbnailSize, which
            // reads the size from the settings entries rather than from the event arguments.
            this.thumbnailSize = new PropertyBinding<int>(ViewModel, "ThumbnailSize");
            this.thumbnailSize.ValueChanged += new EventHandler<PropertyChangedEventArgs<int>>(thumbnailSize_ValueChanged);
        }

        void thumbnailSize_ValueChanged(object sender, PropertyChangedEventArgs<int> e)
        {
            UpdateThumbnailSize();
        }

        void self_Unloaded(object sender, RoutedEventArgs e)
        {
            // Only the ItemContext handler is removed here; the ThumbnailSize watcher stays alive
            // until Dispose.
            ItemContextPropertyDescriptor.RemoveValueChanged(DataContext, ItemContextChanged);
        }

        PhotoVideoRecentlySmartAlbumViewModel ViewModel
        {
            get
            {
                // Null when DataContext is missing or of another type, in which case
                // UpdateThumbnailSize does nothing.
                return DataContext as PhotoVideoRecentlySmartAlbumViewModel;
            }
        }

        DependencyPropertyDescriptor ItemContextPropertyDescriptor
        {
            get
            {
                return itemContextPropertyDescriptor ??
                       (itemContextPropertyDescriptor =
                        DependencyPropertyDescriptor.FromProperty(MainViewModelBase.ItemContextProperty,
                                                                  typeof(MainViewModelBase)));
            }
        }

        /// <summary>
        /// Get or set the type of the current album.
        /// </summary>
        public SmartAlbumType AlbumType
        {
            get { return (SmartAlbumType)GetValue(AlbumTypeProperty); }
            set { SetValue(AlbumTypeProperty, value); }
        }

        /// <summary>
        /// Get or set the thumbnail size.
        /// </summary>
        public double ViewThumbnailSize
        {
            get { return (double)GetValue(ViewThumbnailSizeProperty); }
            set { SetValue(ViewThumbnailSizeProperty, value); }
        }

        void ItemContextChanged(object sender, EventArgs e)
        {
            UpdateThumbnailSize();
        }

        /// <summary>
        /// Example: for an album whose type maps to Added, ViewThumbnailSize takes
        /// AddedSetting.ThumbnailSize.Value, and for Modified it takes ModifiedSetting's value.
        /// Both settings must be assigned beforehand, as the subclass constructors do, or reading
        /// them throws a NullReferenceException.
        /// </summary>
        void UpdateThumbnailSize()
        {
            if (ViewModel != null)
            {
                // Only MiniHubSmartAlbum contexts are handled; any other item context leaves
                // AlbumType and the size unchanged.
                var album = ViewModel.ItemContext as MiniHubSmartAlbum;
                if (album != null)
                {
                    // AlbumType is written before the comparisons, so it updates even when neither
                    // branch applies.
                    AlbumType = MiniHubSmartAlbum.GetSmartAlbumType(album.SmartAlbumType);
                    if (AlbumType == SmartAlbumType.Added)
                    {
                        ViewThumbnailSize = AddedSetting.ThumbnailSize.Value;
                    }
                    else if (AlbumType == SmartAlbumType.Modified)
                    {
                        ViewThumbnailSize = ModifiedSetting.ThumbnailSize.Value;
                    }
                    else
                    {
                        // For other album types, ViewThumbnailSize keeps its previous value.
                        System.Diagnostics.Trace.Assert(true, "Error view!");
                    }
                }
            }
        }

        protected override Elnolin.Sdk.List.ListBox ContentView
        {
            get { return contentView; }
        }

        /// <summary>
        /// Releases the ThumbnailSize watcher and clears the field, so a repeated call does nothing
        /// further.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.thumbnailSize != null)
            {
                this.thumbnailSize.Dispose();
                this.thumbnailSize = null;
            }
        }

        #region IDispose Members

        /// <summary>
        /// The work lives in Dispose(bool); finalization is suppressed afterwards.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    [ExportViewAttribute("MainViewMode.PhotoRecentlySmartAlbum")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PhotoRecentlySmartAlbumView : PhotoVideoRecentlySmartAlbumView
    {
        public PhotoRecentlySmartAlbumView()
        {
            // These keys differ only by the Added or Modified prefix and the media word;
            // UpdateThumbnailSize reads the resulting entries after the view loads.
            AddedSetting = MiniHubViewSettingsHelper.Instance.Settings["AddedPhotoRecentlySmartAlbumView"];
            ModifiedSetting = MiniHubViewSettingsHelper.Instance.Settings["ModifiedPhotoRecentlySmartAlbumView"];
            DataContext = Locator.Instance.ViewModels["MainViewMode.PhotoRecentlySmartAlbum"];
        }
    }

    [ExportViewAttribute("MainViewMode.VideoRecentlySmartAlbum")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VideoRecentlySmartAlbumView : PhotoVideoRecentlySmartAlbumView
    {
        public VideoRecentlySmartAlbumView()
        {
            AddedSetting = MiniHubViewSettingsHelper.Instance.Settings["AddedVideoRecentlySmartAlbumView"];
            ModifiedSetting = MiniHubViewSettingsHelper.Instance.Settings["ModifiedVideoRecentlySmartAlbumView"];
            DataContext = Locator.Instance.ViewModels["MainViewMode.VideoRecentlySmartAlbum"];
        }
    }
}
