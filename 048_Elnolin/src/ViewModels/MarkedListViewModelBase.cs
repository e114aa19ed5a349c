using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Base of the marked views of one media kind: the items of the library's marked list for that
    /// kind, else of its shared one.
    /// </summary>
    public abstract class MarkedListViewModelBase : MarkedViewModelBase
    {
        private readonly string contentType;
        private readonly PlaylistType markedListType;
        private ICollectionView currentCollectionView;

        protected MarkedListViewModelBase(MediaKind mediaKind, string contentType, PlaylistType markedListType)
            : base(mediaKind)
        {
            this.contentType = contentType;
            this.markedListType = markedListType;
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
            get { return contentType; }
        }

        /// <summary>
        /// The marked list for the kind (the library's marked list for it, else its shared one).
        /// </summary>
        protected override void InitPlaylist(MediaLibrary mediaLibrary)
        {
            if (Playlist == null)
            {
                Playlist = mediaLibrary.Entities.Playlist
                    .Where(playlist => playlist.TypeAsNumber == (int)markedListType || playlist.TypeAsNumber == (int)PlaylistType.AlbumMarkedList)
                    .OrderBy(playlist => playlist.TypeAsNumber == (int)PlaylistType.AlbumMarkedList ? 1 : 0)
                    .FirstOrDefault();
            }
        }
    }
}
