using System;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk.ViewModels;
using MediaKind = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Base of the photo and video smart album screens: lists the library's smart albums of its
    /// media kind as sidebar entries and knows the smart album being shown (the item context).
    /// </summary>
    public abstract class SmartAlbumManagerViewModel : AlbumSidebarViewModelBase
    {
        /// <summary>
        /// The smart album being shown, or null.
        /// </summary>
        public SmartAlbumViewModelBase CurrentAlbum
        {
            get { return ItemContext as SmartAlbumViewModelBase; }
        }

        /// <summary>
        /// The view mode the sidebar entries open (the screens are exported under these).
        /// </summary>
        private string BrowsingViewMode
        {
            get { return MediaKind == MediaKind.Video ? "MainViewMode.VideoSmartAlbumBrowsing" : "MainViewMode.ImageSmartAlbumBrowsing"; }
        }

        /// <summary>
        /// Lists the smart albums of the screen's kind by type, then name.
        /// </summary>
        protected override void LoadAlbums()
        {
            long mediaKindType = (long)(MediaKind == MediaKind.Video ? SmartAlbumMediaKindType.Video : SmartAlbumMediaKindType.Photo);
            // Every smart album of the media kind except the placeholder kind (none).
            int none = (int)SmartAlbumType.None;
            LoadAlbums(mediaLibrary => mediaLibrary.Entities.SmartAlbum
                    .Where(album => album.MediaKindType == mediaKindType && album.AlbumType != none)
                    .OrderBy(album => album.AlbumType)
                    .ThenBy(album => album.Name)
                    .ToList(),
                album =>
                {
                    if (!CustomItems.Any(item => item.ItemContext is SmartAlbumViewModelBase shown && shown.SmartAlbumKey == album.PKSmartAlbum))
                    {
                        var viewModel = new SmartAlbumViewModelBase(album);
                        CustomItems.Add(new AlbumSidebarItem(viewModel.Title, BrowsingViewMode, viewModel));
                    }
                });
        }
    }
}
