/*
 * Adds a places entry to the video library's view-mode choices. Choosing it switches to the video
 * places browsing mode with no item context, and the entry is enabled only while the OSM services
 * report a licence.
 */
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;
using System.ComponentModel.Composition;

namespace Elnolin.ViewModels
{
    [ExportViewModeSelector(MainViewMode.VideoLibrary, 2)]
    public class VideoPlacesViewModeSelector : IViewModeSelector
    {
        public string Title
        {
            get
            {
                return Strings.IDS_MEDIA_INFO_PLACES;
            }
        }

        public object ViewMode
        {
            get
            {
                return Resources.MainViewMode.VideoPlacesBrowsing;
            }
        }

        public object ItemContext
        {
            get
            {
                return null;
            }
        }

        public bool IsEnabled
        {
            get
            {
                // Read on each access, so the entry's enabled state follows the current licence
                // flag.
                return OSMServices.Instance.IsLicenced;
            }
        }
    }
}
