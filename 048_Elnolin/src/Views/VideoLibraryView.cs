/*
 * Video library view that stores its mode string in the inherited ViewMode, then binds to the view
 * model registered under that same key, one instance per import.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    [ExportView("MainViewMode.VideoLibrary")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VideoLibraryView : ImageVideoLibraryView
    {
        public VideoLibraryView()
        {
            ViewMode = "MainViewMode.VideoLibrary";

            DataContext = Locator.Instance.ViewModels["MainViewMode.VideoLibrary"];
        }
    }
}
