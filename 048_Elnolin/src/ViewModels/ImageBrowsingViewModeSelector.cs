/*
 * Exports the default image timeline selector for the image library's main view. It is enabled
 * when no ImageLibraryViewModel is exported or when that view model is not folder browsing. This
 * is the exact complement of FolderImageBrowsingViewModeSelector.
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
    [ExportViewModeSelector("MainViewMode.ImageLibrary", 0)]
    public class ImageBrowsingViewModeSelector : IViewModeSelector
    {
        public string Title
        {
            get { return Strings.IDS_TIMELINE; }
        }

        public object ViewMode
        {
            get { return "ImageVideoLibraryViewMode.ImageBrowsing"; }
        }

        public object ItemContext
        {
            get { return null; }
        }
        public bool IsEnabled
        {
            get
            {
                var viewModel = CompositionHelper.Default.Container.GetExportedValue<ImageLibraryViewModel>();
                // A missing library view model counts as enabled, so the plain browsing mode stays
                // available.
                return viewModel == null || viewModel.IsFolderBrowsing == false;
            }
        }
    }

}
