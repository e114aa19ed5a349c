/*
 * Exports a view-mode selector for the video library's main view that points to the folder-based
 * video browsing mode. It is enabled only while the shared VideoLibraryViewModel reports folder
 * browsing, so it and VideoBrowsingViewModeSelector are never enabled together.
 */
using Ellemex.Framework.MediaLibrary;
using Elnolin.Resources;
using System.ComponentModel.Composition;
using Elnolin.Sdk.Attributes;
using System.Windows;
using Elnolin.Sdk;
using Elnolin.Sdk.Composition;

namespace Elnolin.ViewModels
{
    [ExportViewModeSelector("MainViewMode.VideoLibrary", 0.5)]
    public class FolderVideoBrowsingViewModeSelector : IViewModeSelector
    {
        public string Title
        {
            get { return Strings.IDS_TIMELINE; }
        }

        public object ViewMode
        {
            get { return "ImageVideoLibraryViewMode.FolderVideoBrowsing"; }
        }

        public object ItemContext
        {
            get { return null; }
        }
        public bool IsEnabled
        {
            get 
            {
                // The library view model is fetched from the container on each read, so the check
                // reflects its current state.
                var viewModel = CompositionHelper.Default.Container.GetExportedValue<VideoLibraryViewModel>();
                return viewModel != null && viewModel.IsFolderBrowsing;
            }
        }
    }
}
