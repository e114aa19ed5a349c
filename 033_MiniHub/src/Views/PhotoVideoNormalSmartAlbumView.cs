/*
 * Views for video albums and for normal photo and video smart albums, each created fresh per
 * request. The normal smart album view ties ThumbnailSize to a per-album entry in the shared view
 * settings. Once loaded, it listens for changes to the view model's ItemContext. Each time that
 * context is a SmartAlbum, it rebinds ThumbnailSize two-way to the settings entry named after the
 * album, so size changes made in the view are written back for that album. It stops listening when
 * unloaded, and the photo and video subclasses only choose their view model and settings entry.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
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
    [ExportViewAttribute("MainViewMode.VideoAlbum")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VideoAlbumView : PhotoVideoAlbumView
    {
        /// <summary>
        /// Settings path used for the video album thumbnail size; the {0} placeholder is left for
        /// whatever consumes this protected property to fill.
        /// </summary>
        protected override string SettingKeyFormatter
        {
            get { return "Settings[VideoAlbum.{0}].ThumbnailSize"; }
        }

        public VideoAlbumView()
        {
            DataContext = Locator.Instance.ViewModels["MainViewMode.VideoAlbum"];
        }
    }

    /// <summary>
    /// File "PhotoVideoNormalSmartAlbumView.xaml".
    /// </summary>
    [ExportViewAttribute("MainViewMode.PhotoVideoNormalSmartAlbum")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class PhotoVideoNormalSmartAlbumView : CommonBrowsingView2
    {
        /// <summary>
        /// The default of 75 holds until ItemContextChanged first binds this property to a settings
        /// entry, and stays while the context is not a smart album.
        /// </summary>
        public static readonly DependencyProperty ThumbnailSizeProperty =
            DependencyProperty.Register(
                "ThumbnailSize",
                typeof(double),
                typeof(PhotoVideoNormalSmartAlbumView),
                new UIPropertyMetadata(75d));

        /// <summary>
        /// Filled lazily by ItemContextPropertyDescriptor and null until first use.
        /// </summary>
        DependencyPropertyDescriptor itemContextPropertyDescriptor;

        public PhotoVideoNormalSmartAlbumView()
        {
            InitializeComponent();
            // Subscribing waits for Loaded because DataContext is assigned in subclass
            // constructors, which run after this constructor body.
            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
        }

        /// <summary>
        /// Get the setting.
        /// </summary>
        public ViewSetting Setting { get; protected set; }

        void self_Loaded(object sender, RoutedEventArgs e)
        {
            // Registers on the current DataContext, then runs the handler once so an album already
            // present at load gets its binding immediately.
            ItemContextPropertyDescriptor.AddValueChanged(DataContext, ItemContextChanged);
            ItemContextChanged();
        }

        void self_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removes the handler added in self_Loaded; removal only matches if DataContext is the
            // same object it was added to.
            ItemContextPropertyDescriptor.RemoveValueChanged(DataContext, ItemContextChanged);
        }

        DependencyPropertyDescriptor ItemContextPropertyDescriptor
        {
            get
            {
                // Looked up once for ItemContextProperty as declared on MainViewModelBase, then
                // reused for both adding and removing the handler.
                return itemContextPropertyDescriptor ??
                       (itemContextPropertyDescriptor =
                        DependencyPropertyDescriptor.FromProperty(MainViewModelBase.ItemContextProperty,
                                                                  typeof(MainViewModelBase)));
            }
        }

        public double ThumbnailSize
        {
            get { return (double)GetValue(ThumbnailSizeProperty); }
            set { SetValue(ThumbnailSizeProperty, value); }
        }

        void ItemContextChanged(object sender, EventArgs e)
        {
            ItemContextChanged();
        }

        /// <summary>
        /// For an album named Holidays, the path is
        /// Settings[PhotoVideoNormalSmartAlbum.Holidays].ThumbnailSize on the settings helper
        /// singleton. SetBinding replaces any earlier binding, so switching albums moves
        /// ThumbnailSize to the new album's entry. If the view model or context has another type,
        /// the previous binding stays in place.
        /// </summary>
        void ItemContextChanged()
        {
            var viewModel = DataContext as PhotoVideoNormalSmartAlbumViewModel;
            if (viewModel != null)
            {
                var smartAlbum = viewModel.ItemContext as SmartAlbum;
                if (smartAlbum != null)
                {
                    var path = string.Format(CultureInfo.CurrentCulture, "Settings[PhotoVideoNormalSmartAlbum.{0}].ThumbnailSize", smartAlbum.Name);
                    BindingOperations.SetBinding(this, ThumbnailSizeProperty, new Binding(path)
                    {
                        Source = MiniHubViewSettingsHelper.Instance,
                        Mode = BindingMode.TwoWay
                    });
                }
            }
        }

        /// <summary>
        /// Hands the list element created by InitializeComponent to the base class.
        /// </summary>
        protected override Elnolin.Sdk.List.ListBox ContentView
        {
            get { return contentView; }
        }
    }

    [ExportViewAttribute("MainViewMode.PhotoNormalSmartAlbum")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PhotoNormalSmartAlbumView : PhotoVideoNormalSmartAlbumView
    {
        public PhotoNormalSmartAlbumView()
        {
            // Setting is kept for other uses; the thumbnail size itself follows the per-album
            // binding set up in the base class.
            Setting = MiniHubViewSettingsHelper.Instance.Settings["PhotoNormalSmartAlbumView"];
            DataContext = Locator.Instance.ViewModels["MainViewMode.PhotoNormalSmartAlbum"];
        }
    }

    [ExportViewAttribute("MainViewMode.VideoNormalSmartAlbum")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VideoNormalSmartAlbumView : PhotoVideoNormalSmartAlbumView
    {
        public VideoNormalSmartAlbumView()
        {
            Setting = MiniHubViewSettingsHelper.Instance.Settings["VideoNormalSmartAlbumView"];
            DataContext = Locator.Instance.ViewModels["MainViewMode.VideoNormalSmartAlbum"];
        }
    }
}
