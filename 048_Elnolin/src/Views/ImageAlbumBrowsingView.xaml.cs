/*
 * Exports two album browsing views that share AlbumBrowsingView and differ only in the mode key
 * used to pick their DataContext from the locator. NonShared gives every import its own view
 * instance.
 */
using System.ComponentModel.Composition;
using Ellemex.Library;
using Ellemex.Library.Diagnostics;
using Elnolin.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    [ExportView("MainViewMode.ImageAlbumBrowsing"), PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageAlbumBrowsingView : AlbumBrowsingView
    {
        public ImageAlbumBrowsingView()
        {
            DataContext = Locator.Instance.ViewModels["MainViewMode.ImageAlbumBrowsing"];
        }
    }

    [ExportView("MainViewMode.VideoAlbumBrowsing"), PartCreationPolicy(CreationPolicy.NonShared)]
    public class VideoAlbumBrowsingView : AlbumBrowsingView
    {
        public VideoAlbumBrowsingView()
        {
            DataContext = Locator.Instance.ViewModels["MainViewMode.VideoAlbumBrowsing"];
        }
    }
}
