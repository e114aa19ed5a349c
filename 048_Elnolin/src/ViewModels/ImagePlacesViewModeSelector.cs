/*
 * Offers places browsing as a selectable mode of the image library. It is titled with the places
 * string, has no item context, and is enabled only while the OSM service reports a licence.
 */
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;

namespace Elnolin.ViewModels
{
  [ExportViewModeSelector("MainViewMode.ImageLibrary", 2)]
  public class ImagePlacesViewModeSelector : IViewModeSelector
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
      get { return "MainViewMode.ImagePlacesBrowsing"; }
    }

    public object ItemContext
    {
      get { return null; }
    }

    public bool IsEnabled
    {
      get { return OSMServices.Instance.IsLicenced; }
    }
  }
}
