/*
 * Exports four sidebar "create new" context-menu containers built on one shared menu. Each sets
 * the DataContext of the createAlbum item to a view model chosen by key, so the item's bindings
 * act on that browsing mode. The image and video variants keep the header from the shared markup.
 * The movie and TV show variants replace the header with the same movie album string.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Resources;

namespace Elnolin.Views
{
    [PartCreationPolicy(CreationPolicy.NonShared), ExportMenuContainer("SidebarContextMenuId.ImageCreateNew")]
    public class SidebarImageMenuCreateNew : SidebarImageVideoMenuCreateNew
    {
        public SidebarImageMenuCreateNew()
        {
            // The key must match a registered view model, because the indexer result is used
            // directly as the binding source.
            createAlbum.DataContext = Locator.Instance.ViewModels["ImageVideoLibraryViewMode.ImageBrowsing"];
        }
    }

    [PartCreationPolicy(CreationPolicy.NonShared), ExportMenuContainer("SidebarContextMenuId.VideoCreateNew")]
    public class SidebarVideoMenuCreateNew : SidebarImageVideoMenuCreateNew
    {
        public SidebarVideoMenuCreateNew()
        {
            createAlbum.DataContext = Locator.Instance.ViewModels["ImageVideoLibraryViewMode.VideoBrowsing"];
        }
    }

    [PartCreationPolicy(CreationPolicy.NonShared), ExportMenuContainer("SidebarContextMenuId.MovieCreateNew")]
    public class SidebarMovieMenuCreateNew : SidebarImageVideoMenuCreateNew
    {
        public SidebarMovieMenuCreateNew()
        {
            createAlbum.DataContext = Locator.Instance.ViewModels["MainViewMode.MovieBrowsing"];
            createAlbum.Header = Strings.IDS_MOVIE_ALBUM;
        }
    }

    [PartCreationPolicy(CreationPolicy.NonShared), ExportMenuContainer("SidebarContextMenuId.TVShowCreateNew")]
    public class SidebarTVShowMenuCreateNew : SidebarImageVideoMenuCreateNew
    {
        public SidebarTVShowMenuCreateNew()
        {
            createAlbum.DataContext = Locator.Instance.ViewModels["MainViewMode.TVShowBrowsing"];
            // The TV show menu uses the movie album string as well.
            createAlbum.Header = Strings.IDS_MOVIE_ALBUM;
        }
    }
}
