/*
 * Exports a non-shared view for the recently modified TV show smart album, built on
 * TVShowRecentlySmartAlbumView, with its own view model and view setting.
 */
using System.ComponentModel.Composition;
using MiniHub.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.Views
{
    [ExportViewAttribute("MainViewMode.TVShowRecentlyModifiedSmartAlbum")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TVShowRecentlyModifiedSmartAlbumView : TVShowRecentlySmartAlbumView
    {
        public TVShowRecentlyModifiedSmartAlbumView()
        {
            // The base constructor runs first, so this DataContext and Setting replace any values
            // it assigned.
            DataContext = Locator.Instance.ViewModels["MainViewMode.TVShowRecentlyModifiedSmartAlbum"];
            this.Setting= MiniHubViewSettingsHelper.Instance.Settings["TVShowRecentlyModifiedSmartAlbumView"];
        }
    }
}
