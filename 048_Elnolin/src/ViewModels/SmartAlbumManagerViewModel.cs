using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk.ViewModels;
using MediaKind = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Base of the photo and video smart album screens: lists the library's smart albums of its
    /// media kind as sidebar entries and knows the smart album being shown (the item context).
    /// </summary>
    public abstract class SmartAlbumManagerViewModel : MainViewModelBase
    {
        private readonly ObservableCollection<SidebarItem> customItems = new ObservableCollection<SidebarItem>();
        private bool albumsRequested;

        /// <summary>
        /// Raised on the UI thread once the smart albums of the library are in <see cref="CustomItems"/>.
        /// </summary>
        public event EventHandler AlbumsLoaded = delegate { };

        protected SmartAlbumManagerViewModel()
        {
            // The sidebar shows the smart albums before the screen is first opened.
            if (LibraryAdapter != null)
            {
                LoadAlbums();
            }
        }

        /// <summary>
        /// The kind of the items the smart albums of this screen hold.
        /// </summary>
        public abstract MediaKind MediaKind { get; }

        public virtual ICommand CreateVirtualAlbumCommand
        {
            get { return null; }
        }

        public ObservableCollection<SidebarItem> CustomItems
        {
            get { return customItems; }
        }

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

        protected override void OnLoaded()
        {
            base.OnLoaded();

            if (!albumsRequested)
            {
                LoadAlbums();
            }
        }

        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            base.OnItemContextChanged(oldValue, newValue);
            ReportPropertyChanged("CurrentAlbum");
        }

        private void LoadAlbums()
        {
            albumsRequested = true;
            long mediaKindType = (long)(MediaKind == MediaKind.Video ? SmartAlbumMediaKindType.Video : SmartAlbumMediaKindType.Photo);
            // Every smart album of the media kind except the placeholder kind (none).
            int none = (int)SmartAlbumType.None;
            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                var albums = mediaLibrary.Entities.SmartAlbum
                    .Where(album => album.MediaKindType == mediaKindType && album.AlbumType != none)
                    .OrderBy(album => album.AlbumType)
                    .ThenBy(album => album.Name)
                    .ToList();

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    foreach (var album in albums)
                    {
                        if (!customItems.Any(item => item.ItemContext is SmartAlbumViewModelBase shown && shown.SmartAlbumKey == album.PKSmartAlbum))
                        {
                            var viewModel = new SmartAlbumViewModelBase(album);
                            customItems.Add(new AlbumSidebarItem(viewModel.Title, BrowsingViewMode, viewModel));
                        }
                    }

                    AlbumsLoaded(this, EventArgs.Empty);
                }));
            });
        }
    }
}
