/*
 * Supplies the video variant of a face-group view: the content type is fixed to video, titles come
 * from places linked to the current group, and the overview command switches to the video albums
 * view. An item view model that turns face thumbnails off sits alongside it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
	[ExportViewModel("MainViewMode.VideoPlacesGroup")]
	public class VideoPlacesViewModel : FacesGroupViewModel
    {
        protected override string ContentType
        {
            get
            {
                return "ContentType.Video";
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        protected override IQueryable<string> TitleQuery(MediaLibrary mediaLibrary)
        {
            // Pairs every mapping of the current GroupKey with every place and keeps only pairs
            // whose place key equals the mapping's FKPerson, so a group mapped to places 4 and 9
            // yields the display names of those two places.
            return mediaLibrary.Entities.FaceGroupPerson
                .Where(mapping => mapping.FKGroup == GroupKey)
                .SelectMany(mapping => mediaLibrary.Entities.Place, (mapping, place) => new { mapping, place })
                .Where(mediaFace => mediaFace.place.PKPlace == mediaFace.mapping.FKPerson)
                .Select(mediaFace => mediaFace.place.DisplayName);
        }

        public override ICommand OverviewCommand
        {
            get
            {
                return new GenericCommand { ExecuteCallback = a => MainView.TrySelectView("MiniHubSpecificViewMode.VideoAlbums") };
            }
        }
    }

	internal class PlaceItemViewModel : LibraryItemViewModel
    {
        public bool UseFaceThumbnail
        {
            get { return false; }
        }
    }
}
