using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk.ViewModels;
using MediaKind = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Base of the album and smart album screens: lists the library's albums of its media kind as
    /// sidebar entries and knows the album being shown (the item context).
    /// </summary>
    public abstract class AlbumSidebarViewModelBase : MainViewModelBase
    {
        private readonly ObservableCollection<SidebarItem> customItems = new ObservableCollection<SidebarItem>();
        private bool albumsRequested;

        /// <summary>
        /// Raised on the UI thread once the albums of the library are in <see cref="CustomItems"/>.
        /// </summary>
        public event EventHandler AlbumsLoaded = delegate { };

        protected AlbumSidebarViewModelBase()
        {
            // The sidebar shows the albums before the screen is first opened.
            if (LibraryAdapter != null)
            {
                LoadAlbums();
            }
        }

        /// <summary>
        /// The kind of the items the albums of this screen hold.
        /// </summary>
        public abstract MediaKind MediaKind { get; }

        public virtual ICommand CreateVirtualAlbumCommand
        {
            get { return null; }
        }

        /// <summary>
        /// The sidebar entries of the albums.
        /// </summary>
        public ObservableCollection<SidebarItem> CustomItems
        {
            get { return customItems; }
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

        /// <summary>
        /// Reads the albums (by <see cref="LoadAlbums{TAlbum}"/>) and lists them in the sidebar.
        /// </summary>
        protected abstract void LoadAlbums();

        /// <summary>
        /// Runs <paramref name="read"/> on the library's thread, then <paramref name="show"/> for
        /// each album read on the UI thread, and raises <see cref="AlbumsLoaded"/>.
        /// </summary>
        protected void LoadAlbums<TAlbum>(Func<MediaLibrary, List<TAlbum>> read, Action<TAlbum> show)
        {
            albumsRequested = true;
            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                var albums = read(mediaLibrary);

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    foreach (var album in albums)
                    {
                        show(album);
                    }

                    AlbumsLoaded(this, EventArgs.Empty);
                }));
            });
        }
    }
}
