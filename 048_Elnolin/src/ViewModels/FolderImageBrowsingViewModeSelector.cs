/*
 * Exports a view-mode selector for the image library's main view that points to the folder-based
 * image browsing mode. It is enabled only while the shared ImageLibraryViewModel reports folder
 * browsing, so it and ImageBrowsingViewModeSelector are never enabled together.
 */
using Ellemex.Framework.MediaLibrary;
using Elnolin.Resources;
using System.ComponentModel.Composition;
using Elnolin.Sdk.Attributes;
using System.Windows;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Registered under the same main view mode as ImageBrowsingViewModeSelector, but with 0.5
    /// instead of 0 as the second argument.
    /// </summary>
    [ExportViewModeSelector("MainViewMode.ImageLibrary", 0.5)]
    public class FolderImageBrowsingViewModeSelector : IViewModeSelector
    {
        public string Title
        {
            get { return Strings.IDS_TIMELINE; }
        }

        public object ViewMode
        {
            get { return "ImageVideoLibraryViewMode.FolderImageBrowsing"; }
        }

        public object ItemContext
        {
            get { return null; }
        }
        public bool IsEnabled
        {
            get 
            {
                // The library view model is fetched from the composition container on every read,
                // so the result follows its current IsFolderBrowsing value.
                var viewModel = CompositionHelper.Default.Container.GetExportedValue<ImageLibraryViewModel>();
                return viewModel != null && viewModel.IsFolderBrowsing;
            }
        }
    }

}
