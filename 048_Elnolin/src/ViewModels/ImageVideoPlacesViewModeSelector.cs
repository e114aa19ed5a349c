/*
 * Exports a view-mode choice registered under "MainViewMode.ImageVideoLibrary" with the value 2.
 * It switches to places browsing and is enabled only while the licensing service reports a
 * licence.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;

namespace Elnolin.ViewModels
{
    [ExportViewModeSelector("MainViewMode.ImageVideoLibrary", 2)]
    public class ImageVideoPlacesViewModeSelector : IViewModeSelector
    {
        public string Title { get { return Strings.IDS_MEDIA_INFO_PLACES; } }

        public object ViewMode { get { return "MainViewMode.PlacesBrowsing"; } }

        public object ItemContext { get { return null; } }

        /// <summary>
        /// Evaluated on every read, so the enabled state follows the current licence status.
        /// </summary>
        public bool IsEnabled { get { return OSMServices.Instance.IsLicenced; } }
    }

}
