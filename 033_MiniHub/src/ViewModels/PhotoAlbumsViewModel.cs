/*
 * Supplies the photo variant of the shared albums screen. It restricts the screen to image media
 * and a photo content type, and keeps the base query and view. On activation it runs the base
 * logic, then records an analytics screen event.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// The string is the name this view model is exported under.
    /// </summary>
    [ExportViewModel("MiniHubSpecificViewMode.ImageAlbums")]
    public class PhotoAlbumsViewModel : PhotoVideoAlbumsViewModel
    {
        [ImportingConstructor]
        public PhotoAlbumsViewModel(ICoreSettings coreSettings)
            : base(coreSettings) {}

        override protected IEnumerable<MediaKind> MediaKinds { get { yield return MediaKind.Image; } }
        override protected string ContentType { get { return "ContentType.Image"; } }

        protected override void OnActivated()
        {
            base.OnActivated();
            GAnalyticsHelper.TrackEvent("Happend Screen", new string[] {
                "General",
                "Manage Photo",
                "Browsing photos in Album"
            });
        }
    
    }
}
