/*
 * Three views for the recently added, recently modified and recently played movie smart albums,
 * each created fresh on every request because of the NonShared policy. They differ only in their
 * constructors. Each constructor takes its view model from the locator under the same key string
 * as its export attribute, and its view settings entry under its own class name. All other
 * behaviour comes from the shared base class.
 */
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using MiniHub.Helper;
using System.ComponentModel.Composition;

namespace MiniHub.Views
{
    [ExportViewAttribute("MainViewMode.MovieRecentlyAddedSmartAlbum")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MovieRecentlyAddedSmartAlbumView : MovieRecentlySmartAlbumView
    {
        public MovieRecentlyAddedSmartAlbumView()
        {
            // This lookup key must stay identical to the export key above, so the exported view
            // and its view model are paired by that name.
            DataContext = Locator.Instance.ViewModels["MainViewMode.MovieRecentlyAddedSmartAlbum"];
            Setting = MiniHubViewSettingsHelper.Instance.Settings["MovieRecentlyAddedSmartAlbumView"];
        }
    }

    [ExportViewAttribute("MainViewMode.MovieRecentlyModifiedSmartAlbum")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MovieRecentlyModifiedSmartAlbumView : MovieRecentlySmartAlbumView
    {
        public MovieRecentlyModifiedSmartAlbumView()
        {
            DataContext = Locator.Instance.ViewModels["MainViewMode.MovieRecentlyModifiedSmartAlbum"];
            Setting = MiniHubViewSettingsHelper.Instance.Settings["MovieRecentlyModifiedSmartAlbumView"];
        }
    }

    [ExportViewAttribute("MainViewMode.MovieRecentlyPlayedSmartAlbum")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MovieRecentlyPlayedSmartAlbumView : MovieRecentlySmartAlbumView
    {
        public MovieRecentlyPlayedSmartAlbumView()
        {
            DataContext = Locator.Instance.ViewModels["MainViewMode.MovieRecentlyPlayedSmartAlbum"];
            Setting = MiniHubViewSettingsHelper.Instance.Settings["MovieRecentlyPlayedSmartAlbumView"];
        }
    }
}
