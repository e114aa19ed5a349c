/*
 * Image library view that stores its mode string in the inherited ViewMode, then binds to the view
 * model registered under that same key, one instance per import.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    [ExportView("MainViewMode.ImageLibrary")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageLibraryView : ImageVideoLibraryView
    {
        public ImageLibraryView()
        {
            ViewMode = "MainViewMode.ImageLibrary";

            DataContext = Locator.Instance.ViewModels["MainViewMode.ImageLibrary"];
        }
    }
}
