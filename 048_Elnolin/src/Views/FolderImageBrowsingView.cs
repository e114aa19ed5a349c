/*
 * Provides the view for folder image browsing, exported under the key it also uses to fetch its
 * view model; NonShared gives each import a fresh view.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    [ExportView("ImageVideoLibraryViewMode.FolderImageBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FolderImageBrowsingView : ImageVideoBrowsingView
    {
        public FolderImageBrowsingView()
        {
            DataContext = Locator.Instance.ViewModels["ImageVideoLibraryViewMode.FolderImageBrowsing"];
        }
    }
}
