/*
 * Provides the view for image browsing, exported under the key it also uses to fetch its view
 * model; each import gets a new instance.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    [ExportView("ImageVideoLibraryViewMode.ImageBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageBrowsingView : ImageVideoBrowsingView
    {
        public ImageBrowsingView()
        {
            DataContext = Locator.Instance.ViewModels["ImageVideoLibraryViewMode.ImageBrowsing"];
        }
    }
}
