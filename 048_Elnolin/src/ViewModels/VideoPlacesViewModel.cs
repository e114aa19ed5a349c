using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Controls;
using Elnolin.Sdk.Resources;
using System.ComponentModel.Composition;
using System.Globalization;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The places screen of the video library: the places browsing of videos only. It also gives the
    /// map its thumbnails and images of video places.
    /// </summary>
    [Export]
    [Export(typeof(IHTMLResourceVideoPlaceProvider))]
    [ExportViewModel("MainViewMode.VideoPlacesBrowsing")]
    public class VideoPlacesViewModel : ImageVideoPlacesViewModel, IHTMLResourceVideoPlaceProvider
    {
        protected override string ContentType
        {
            get { return "ContentType.Video"; }
        }

        public override string Title
        {
            get { return string.Format(CultureInfo.CurrentCulture, Strings.IDS_BROWSING_TITLE, Strings.IDS_VIDEOS); }
        }
    }
}
