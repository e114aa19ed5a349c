using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Data;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Attributes;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The marked images ("MainViewMode.ImageMarked"): the images of the library's marked list for images.
    /// </summary>
    [Export]
    [ExportViewModel("MainViewMode.ImageMarked")]
    public class ImageMarkedViewModel : MarkedViewModelBase
    {
        private ICollectionView currentCollectionView;

        public ImageMarkedViewModel()
            : base(MediaKind.Image)
        {
        }

        /// <summary>
        /// The marked items in their positions.
        /// </summary>
        public override ICollectionView CurrentCollectionView
        {
            get { return currentCollectionView ?? (currentCollectionView = CollectionViewSource.GetDefaultView(MarkedItems)); }
        }

        public override string Title
        {
            get { return Elnolin.Resources.Strings.IDS_MAIN_VIEW_TITLE_IMAGE_VIDEO_MARKED; }
        }

        protected override string ContentType
        {
            get { return "ContentType.Image"; }
        }

        /// <summary>
        /// The marked list for images (the library's image marked list, else its shared one).
        /// </summary>
        protected override void InitPlaylist(MediaLibrary mediaLibrary)
        {
            if (Playlist == null)
            {
                Playlist = mediaLibrary.Entities.Playlist
                    .Where(playlist => playlist.TypeAsNumber == (int)PlaylistType.PhotoMarkedList || playlist.TypeAsNumber == (int)PlaylistType.AlbumMarkedList)
                    .OrderBy(playlist => playlist.TypeAsNumber == (int)PlaylistType.AlbumMarkedList ? 1 : 0)
                    .FirstOrDefault();
            }
        }
    }
}
