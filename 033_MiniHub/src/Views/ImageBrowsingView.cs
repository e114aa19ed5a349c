/*
 * Image browsing view exported under the ImageBrowsing view-mode key, with a new instance per
 * request; its constructor takes its settings and view model from shared name-keyed lookups.
 */
using System.ComponentModel.Composition;
using MiniHub.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace MiniHub.Views
{
    [ExportView("ImageVideoLibraryViewMode.ImageBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageBrowsingView : ImageVideoBrowsingView
    {
        public ImageBrowsingView()
        {            
            Setting = MiniHubViewSettingsHelper.Instance.Settings["ImageBrowsingView"]; 
            DataContext = Locator.Instance.ViewModels["ImageVideoLibraryViewMode.ImageBrowsing"];
        }
    }
}
