using System.ComponentModel.Composition;
using Ellemex.Framework.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Helper.PlayTo;
using Elnolin.Resources;
using Elnolin.Sdk.Attributes;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The image viewer of a device's pictures ("Moveit.DeviceImageEdit", with the device as ItemContext); the
    /// pictures are items of the device library and cannot be added to the hub's library from here.
    /// </summary>
    [Export]
    [ExportViewModel("Moveit.DeviceImageEdit")]
    public class DeviceImageEditViewModel : ImageEditViewModelBase
    {
        protected override LibraryAdapter LibraryAdapter
        {
            get { return MediaLibraries.DeviceLibrary; }
        }

        public override string Title
        {
            get { return Strings.IDS_MAIN_VIEW_TITLE_VIEWIMAGE; }
        }

        public override bool IsAddToLibraryAvailable
        {
            get { return false; }
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            if (LocalPlaybackController == null)
            {
                LocalPlaybackController = new ImagesPlaybackControllerViewModelAdapter("DeviceImageEdit", this);
            }
        }
    }
}
