/*
 * Shows one movie album as a sidebar entry: the title, automation id and thumbnail all come from
 * the MovieAlbumViewModel held in the base ItemContext. The constructor sets the title once and
 * subscribes to the album's PropertyChanged, so later renames update the title. A change of the
 * album's first item raises DefaultThumbnail and briefly subscribes to that item so a late-loading
 * small thumbnail raises it again. The add-to command looks up the shared
 * MovieAlbumBrowsingViewModel and forwards to its command with this album as the parameter.
 */
namespace Elnolin.ViewModels
{
    using Ellemex.Library;
    using Ellemex.Library.Helper;
    using Elnolin.Resources;
    using Elnolin.Sdk;
    using Elnolin.Sdk.Interfaces;
    using Elnolin.Sdk.ViewModels;
    using Elnolin.Sdk.Dialogs;
    using Elnolin.Views;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Ellemex.MediaLibrary;
    using Ellemex.Framework.MediaLibrary;
    using Elnolin.ViewModels.TV;

    /// <summary>
    /// Sidebar item for custom collection album.
    /// </summary>
    public class MovieAlbumSidebarItem : SidebarItem, IAddToApplicable
    {
        /// <summary>
        /// Movie album id.
        /// </summary>
        public const string AutomationIdString = "Sidebar.MovieAlbum";

        /// <summary>
        /// Initializes a new instance of the MovieAlbumSidebarItem class with default icon.
        /// </summary>
        /// <param name="viewModel">The view model of movie album.</param>
        public MovieAlbumSidebarItem(MovieAlbumViewModel viewModel)
            : this(viewModel, @"pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_album_16.png")
        {
        }

        /// <summary>
        /// Initializes a new instance of the MovieAlbumSidebarItem class with the specified icon.
        /// </summary>
        /// <param name="viewModel">The view model of movie album.</param>
        /// <param name="iconPath">The path pointed to image icon.</param>
        public MovieAlbumSidebarItem(MovieAlbumViewModel viewModel, string iconPath)
            : base(iconPath, "MainViewMode.MovieAlbumBrowsing", viewModel)
        {
            // The context menu is built before the null check, so an item created with a null view
            // model still has a menu.
            this.ContextMenu = new AlbumSidebarContextMenu("SidebarContextMenuId.MovieCreateNew");

            // A null view model leaves SidebarTitle unset, and the automation id then ends in an
            // empty segment.
            if (viewModel != null)
            {
                this.SidebarTitle = viewModel.AlbumName;
            }

            // SmartAlbumViewModel reads ItemContext as set by the base constructor; any other
            // context type yields null and no subscription is made.
            if (this.SmartAlbumViewModel != null)
            {
                this.SmartAlbumViewModel.PropertyChanged += new PropertyChangedEventHandler(this.albumViewModel_PropertyChanged);
            }
        }

        /// <summary>
        /// Gets the automation Id of sidebar item.
        /// </summary>
        public override string AutomationId
        {
            get
            {
                // Combines the constant with the current title, e.g. title "Favorites" gives
                // "Sidebar.MovieAlbum.Favorites", so the id follows renames.
                return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", MovieAlbumSidebarItem.AutomationIdString, this.SidebarTitle);
            }
        }

        /// <summary>
        /// Delete action
        /// </summary>
        public override void DeleteAction()
        {
        }

        /// <summary>
        /// Gets the view model behind the album.
        /// </summary>
        public MovieAlbumViewModel SmartAlbumViewModel
        {
            get
            {
                // The "as" cast returns null instead of throwing when the context holds another
                // type.
                return base.ItemContext as MovieAlbumViewModel;
            }
        }

        public static string DisabledToolTip
        {
            get
            {
                return Strings.IDS_WATCHLIST_DISABLED_TOOLTIP;
            }
        }

        public bool CanApplyAddTo
        {
            get
            {
                // The argument passed here is ignored, because the callbacks always read the album
                // from ItemContext.
                return AddToAlbumCommand.CanExecute(null);
            }
        }

        public ICommand AddToAlbumCommand
        {
            get
            {
                // A new command object is built on every read; its state lives in the shared
                // browsing view model, not in the command.
                return new GenericCommand()
                {
                    CanExecuteCallback = a =>
                    {
                        var movieAlbumViewModel = base.ItemContext as MovieAlbumViewModel;
                        // Resolves the exported MovieAlbumBrowsingViewModel on each call and asks
                        // its command whether this album can take the items.
                        return CompositionHelper.Default.Container.GetExportedValue<MovieAlbumBrowsingViewModel>().AddToAlbumCommand.CanExecute(movieAlbumViewModel);
                    },
                    ExecuteCallback = a =>
                    {
                        var movieAlbumViewModel = base.ItemContext as MovieAlbumViewModel;
                        // Runs the browsing view model's command with this album, so the adding is
                        // done there, not in the sidebar item.
                        CompositionHelper.Default.Container.GetExportedValue<MovieAlbumBrowsingViewModel>().AddToAlbumCommand.Execute(movieAlbumViewModel);
                    }
                };
            }
        }

        /// <summary>
        /// Reacts to two album properties: FirstItem refreshes the thumbnail binding, and AlbumName
        /// keeps the sidebar title in sync.
        /// </summary>
        private void albumViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FirstItem")
            {
                // Raised before any subscription, so the binding re-reads DefaultThumbnail at
                // once, and the default image appears if the album became empty.
                base.ReportPropertyChanged("DefaultThumbnail");
                if (this.SmartAlbumViewModel.FirstItem != null)
                {
                    // Subscribes to the new first item so a thumbnail that arrives later still
                    // triggers a refresh; the handler removes itself after one notification.
                    this.SmartAlbumViewModel.FirstItem.PropertyChanged += new PropertyChangedEventHandler(this.FirstItem_PropertyChanged);
                }
            }
            else if (e.PropertyName == "AlbumName")
            {
                this.SidebarTitle = this.SmartAlbumViewModel.AlbumName;
            }
        }

        /// <summary>
        /// One-shot listener: on the first SmallThumbnail change it refreshes DefaultThumbnail and
        /// unsubscribes from whatever FirstItem is current then.
        /// </summary>
        private void FirstItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SmallThumbnail")
            {
                base.ReportPropertyChanged("DefaultThumbnail");
                if (this.SmartAlbumViewModel.FirstItem != null)
                {
                    // A new delegate over the same target and method compares equal to the one
                    // added, so this removes the earlier subscription.
                    this.SmartAlbumViewModel.FirstItem.PropertyChanged -= new PropertyChangedEventHandler(this.FirstItem_PropertyChanged);
                }
            }
        }

        public ImageSource DefaultThumbnail
        {
            get
            {
                // Without an album context the generic default image is returned and FirstItem is
                // never read.
                var mva = base.ItemContext as MovieAlbumViewModel;
                if (mva == null)
                {
                    return ImageProvider.DefaultThumbnail;
                }

                if (this.SmartAlbumViewModel.FirstItem != null)
                {
                    var movie = this.SmartAlbumViewModel.FirstItem.Movie;
                    // A stored movie poster is preferred; the item's own small thumbnail is the
                    // fallback when no poster is found.
                    var img = PosterViewModel.GetMoviePoster(movie.TMDBId, movie.PKMovieAndTVShow, movie.Posters, this.SmartAlbumViewModel.FirstItem.FileKey);
                    if (img == null)
                    {
                        img = this.SmartAlbumViewModel.FirstItem.SmallThumbnail;
                    }
                    return img;
                }
                else
                {
                    return ImageProvider.DefaultThumbnail;
                }
            }
        }
    }
}
