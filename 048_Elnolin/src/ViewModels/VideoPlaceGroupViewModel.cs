/*
 * Video counterpart of the image place-group view model: it supplies the video content-type key
 * and a title formatted from the browsing template with the videos label, and does no balloon-tip
 * handling.
 */
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Resources;
using System.ComponentModel.Composition;
using System.Globalization;

namespace Elnolin.ViewModels
{
    [Export]
    [ExportViewModel("MainViewMode.VideoPlaceGroupBrowsing")]
    public class VideoPlaceGroupViewModel : ImageVideoPlaceGroupViewModel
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
