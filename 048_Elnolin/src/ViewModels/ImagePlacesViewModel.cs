using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Controls;
using Elnolin.Sdk.Resources;
using System.ComponentModel.Composition;
using System.Globalization;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The places screen of the image library: the places browsing of images only. It also gives the
    /// map its thumbnails and images of image places.
    /// </summary>
    [Export]
    [Export(typeof(IHTMLResourceImagePlaceProvider))]
    [ExportViewModel("MainViewMode.ImagePlacesBrowsing")]
    public class ImagePlacesViewModel : ImageVideoPlacesViewModel, IHTMLResourceImagePlaceProvider
    {
        protected override string ContentType
        {
            get { return "ContentType.Image"; }
        }

        public override string Title
        {
            get { return string.Format(CultureInfo.CurrentCulture, Strings.IDS_BROWSING_TITLE, Strings.IDS_PHOTOS); }
        }
    }
}
