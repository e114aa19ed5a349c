/*
 * Provides the view for video browsing, exported under the key it also uses to fetch its view
 * model; each import gets a new instance.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    [ExportView("ImageVideoLibraryViewMode.VideoBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VideoBrowsingView : ImageVideoBrowsingView
    {
        public VideoBrowsingView()
        {
            DataContext = Locator.Instance.ViewModels["ImageVideoLibraryViewMode.VideoBrowsing"];
        }
    }
}
