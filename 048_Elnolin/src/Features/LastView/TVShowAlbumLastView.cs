/*
 * Last view that reopens one TV show album, identified by a numeric key in Configuration.
 * TrySelectView requires that key, copies it and delegates to the base selection. The loaded-event
 * overrides bind the deferred base to AlbumsLoaded on the TV show album browsing view model.
 * LoadedFunc picks, from that view model's custom items, the album whose PlaylistKey equals Key.
 */
#region Using Directives

using System.ComponentModel.Composition;

using System.Linq;

using Elnolin.Sdk.Features.LastView;

#endregion

namespace Elnolin.Features.LastView
{
    [PartCreationPolicy(CreationPolicy.NonShared), Export]
    internal class TVShowAlbumLastView : DeferredSimpleLastView, IKeyedLastView
    {
        #region Private Fields

        private const string KeyKey = "key";

        private readonly global::Elnolin.ViewModels.TVShowAlbumBrowsingViewModel albumBrowsingView;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public TVShowAlbumLastView(global::Elnolin.Sdk.ViewModels.IMainViewModel mainView,
            global::Elnolin.ViewModels.TVShowAlbumBrowsingViewModel albumBrowsingView)
            : base(mainView)
        {
            // The view mode names the TV show album browsing screen, which is where TV show albums
            // are shown.
            this.ViewMode = "MainViewMode.TVShowAlbumBrowsing";
            this.albumBrowsingView = albumBrowsingView;
        }

        #endregion

        #region Overrides 

        protected override void AttachLoadedEventHandler(global::System.EventHandler handler)
        {
            this.albumBrowsingView.AlbumsLoaded += handler;
        }

        protected override void DetachLoadedEventHandler(global::System.EventHandler handler)
        {
            this.albumBrowsingView.AlbumsLoaded -= handler;
        }

        protected override global::System.Func<bool> LoadedFunc => () =>
        {
            // Assigns the lookup result even when nothing matches and still returns true; items
            // visited before a match must be TVShowAlbumViewModel or Cast throws. Example: Key 5
            // selects the album whose PlaylistKey is 5.
            this.ItemContext = this.albumBrowsingView.CustomItems.Select(item => item.ItemContext)
                .Cast<global::Elnolin.ViewModels.TVShowAlbumViewModel>().FirstOrDefault(album => album.PlaylistKey == Key);
            return true;
        };
        #endregion

        #region IKeyedLastView Implementation

        public long Key
        {
            // -1 means no key is stored; a stored value must be a boxed long to unbox.
            get => !this.Configuration.ContainsKey(KeyKey) ? -1L : (long)this.Configuration[KeyKey];

            set => this.Configuration[KeyKey] = value;
        }

        public override bool TrySelectView(global::System.Collections.Generic.IDictionary<string, object> configuration)
        {
            if(configuration == null || !configuration.ContainsKey(KeyKey))
            {
                return false;
            }

            // Copied before the base call so that Key already holds the requested album during the
            // base selection.
            this.Configuration[KeyKey] = configuration[KeyKey];
            return base.TrySelectView(configuration);
        }

        #endregion
    }
}
