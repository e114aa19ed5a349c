/*
 * Wraps a movie smart album view model as a sidebar entry. The entry carries an icon, a context
 * menu and a title, all chosen from the album's type and name. Its automation id is built from a
 * fixed prefix plus the sidebar title. Deletion and the "clear all marked" action are forwarded to
 * the album view model and to the shared browsing view model taken from the composition container.
 */
using Elnolin.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;
using Elnolin.Views;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;

namespace Elnolin.ViewModels
{
    public class MovieSmartAlbumSidebarItem : SidebarItem
    {
        public const string AutomationIdString = "Sidebar.MovieSmartAlbum";

        /// <summary>
        /// The album type is read here to pick the icon, so this overload needs a non-null view
        /// model. The two-argument overload tolerates null.
        /// </summary>
        public MovieSmartAlbumSidebarItem(MovieSmartAlbumViewModel viewModel)
            : this(viewModel, GetIcon(viewModel.SmartAlbumType))
        {
        }

        public MovieSmartAlbumSidebarItem(MovieSmartAlbumViewModel viewModel, string iconPath)
            : base(iconPath, "MainViewMode.MovieSmartAlbumBrowsing", viewModel)
        {
            // The null-conditional compares null against Marked as false, so a null view model
            // gets the generic smart album menu.
            if (viewModel?.SmartAlbumType == MovieSmartAlbumType.Marked)
            {
                ContextMenu = new ImageVideoMarkedSidebarItemContextMenu("SidebarContextMenuId.MovieCreateNew");
            }
            else
            {
                ContextMenu = new SmartAlbumSidebarContextMenu("SidebarContextMenuId.MovieCreateNew");
            }

            if (viewModel != null)
            {
                // The title is copied once at construction and is not kept in sync with later
                // changes to the view model.
                SidebarTitle = viewModel.SidebarTitle;
            }
        }

        public override string AutomationId
        {
            get
            {
                // For example, with a title of "Watchlist" this yields
                // "Sidebar.MovieSmartAlbum.Watchlist". The id changes if the title changes.
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}.{1}",
                    AutomationIdString,
                    SidebarTitle);
            }
        }

        public override void DeleteAction()
        {
            // Only a MovieSmartAlbumViewModel context is deleted here; any other context makes this
            // a no-op.
            MovieSmartAlbumViewModel vm = ItemContext as MovieSmartAlbumViewModel;
            if (vm == null)
            {
                return;
            }

            // The command shows a confirmation prompt, and the album is removed only if the user
            // does not answer No.
            if (vm.DeleteSmartAlbumCommand.CanExecute(null))
            {
                vm.DeleteSmartAlbumCommand.Execute(null);
            }
        }

        public MovieSmartAlbumViewModel SmartAlbumViewModel
        {
            get
            {
                return ItemContext as MovieSmartAlbumViewModel;
            }
        }

        private static string GetIcon(MovieSmartAlbumType type)
        {
            // Rated albums get the star icon and Marked albums get the marked icon. Every other
            // type falls through to the generic smart album icon.
            if (type == MovieSmartAlbumType.Rated)
            {
                return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/star_hover.png";
            }

            if (type == MovieSmartAlbumType.Marked)
            {
                return "pack://application:,,,/MediaHub.Core;Component/Resources/Icons/marked_16.png";
            }

            return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_smart_album_16.png";
        }

        /// <summary>
        /// This resolves the browsing view model from the container on each read, and yields null
        /// if that export is null.
        /// </summary>
        public ICommand ClearAllMarkedCommand => CompositionHelper.Default.Container.GetExportedValue<MovieSmartAlbumBrowsingViewModel>()?.ClearAllMarkedCommand;

        /// <summary>
        /// The cast in SmartAlbumViewModel yields null for any other context, and this read then
        /// throws.
        /// </summary>
        public ICommand DeleteSmartAlbumCommand => SmartAlbumViewModel.DeleteSmartAlbumCommand;
    }
}
