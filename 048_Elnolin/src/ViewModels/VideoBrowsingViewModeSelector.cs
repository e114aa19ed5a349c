/*
 * Exports the default video timeline selector for the video library's main view. It is enabled
 * when no VideoLibraryViewModel is exported or when that view model is not folder browsing. This
 * is the exact opposite of FolderVideoBrowsingViewModeSelector's condition.
 */
using Ellemex.Framework.MediaLibrary;
using Elnolin.Resources;
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using System.Windows;
using Elnolin.Sdk.Composition;

namespace Elnolin.ViewModels
{
    [ExportViewModeSelector("MainViewMode.VideoLibrary", 0)]
    public class VideoBrowsingViewModeSelector : IViewModeSelector
    {
        public string Title
        {
            get { return Strings.IDS_TIMELINE; }
        }

        public object ViewMode
        {
            get { return "ImageVideoLibraryViewMode.VideoBrowsing"; }
        }

        public object ItemContext
        {
            get { return null; }
        }
        public bool IsEnabled
        {
            get
            {
                var viewModel = CompositionHelper.Default.Container.GetExportedValue<VideoLibraryViewModel>();
                // A missing library view model counts as enabled, keeping plain video browsing
                // reachable.
                return viewModel == null || viewModel.IsFolderBrowsing == false;                
            }
        }
    }
}
