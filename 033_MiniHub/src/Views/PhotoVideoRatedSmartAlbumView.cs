/*
 * Views for rated photo and rated video smart albums, each created fresh per request. Their
 * constructors only pick a view settings entry named after the class and a view model by export
 * key, leaving all behaviour to the shared rated base class.
 */
using System.Windows;
using Ellemex.Library;
using MiniHub.Helper;
using MiniHub.ViewModels;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using System.ComponentModel.Composition;

namespace MiniHub.Views
{
    [ExportViewAttribute("MainViewMode.PhotoRatedSmartAlbum")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PhotoRatedSmartAlbumView : PhotoVideoRatedSmartAlbumView
    {
        public PhotoRatedSmartAlbumView()
        {
            // The settings key matches the class name, and the view model key matches the export
            // attribute string.
            Setting = MiniHubViewSettingsHelper.Instance.Settings["PhotoRatedSmartAlbumView"];
            DataContext = Locator.Instance.ViewModels["MainViewMode.PhotoRatedSmartAlbum"];
        }
    }

    [ExportViewAttribute("MainViewMode.VideoRatedSmartAlbum")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VideoRatedSmartAlbumView : PhotoVideoRatedSmartAlbumView
    {
        public VideoRatedSmartAlbumView()
        {
            Setting = MiniHubViewSettingsHelper.Instance.Settings["VideoRatedSmartAlbumView"];
            DataContext = Locator.Instance.ViewModels["MainViewMode.VideoRatedSmartAlbum"];
        }
    }
}
