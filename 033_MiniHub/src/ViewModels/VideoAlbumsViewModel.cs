/*
 * Supplies the plain video variant of the shared albums screen: video media only and a video
 * content type, with the base query and view left in place. On activation it runs the base logic,
 * then records an analytics screen event.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    [ExportViewModel("MiniHubSpecificViewMode.VideoAlbums")]
    public class VideoAlbumsViewModel : PhotoVideoAlbumsViewModel
    {
        [ImportingConstructor]
        public VideoAlbumsViewModel(ICoreSettings coreSettings)
            : base(coreSettings) {}

        override protected IEnumerable<MediaKind> MediaKinds { get { yield return MediaKind.Video; } }
        /// <summary>
        /// This string, not the media kind, is what separates this screen from the movie and TV
        /// show screens.
        /// </summary>
        override protected string ContentType { get { return "ContentType.Video"; } }

        protected override void OnActivated()
        {
            base.OnActivated();
            GAnalyticsHelper.TrackEvent("Happend Screen", new string[] {
                "General",
                "Manage Video",
                "Browsing videos in Album"
            });
        }
    
    }
}
