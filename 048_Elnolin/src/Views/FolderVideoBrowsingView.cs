/*
 * Provides the view for folder video browsing, exported under the key it also uses to fetch its
 * view model; NonShared gives each import a fresh view.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    [ExportView("ImageVideoLibraryViewMode.FolderVideoBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FolderVideoBrowsingView : ImageVideoBrowsingView
    {
        public FolderVideoBrowsingView()
        {
            DataContext = Locator.Instance.ViewModels["ImageVideoLibraryViewMode.FolderVideoBrowsing"];
        }
    }
}
