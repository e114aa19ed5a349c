/*
 * Last view that reopens one music smart playlist of the configured SmartPlaylistType. It
 * subscribes the deferred base's handler to PlaylistsLoaded on the music smart playlist view
 * model. LoadedFunc assigns the first matching smart playlist from that view model's custom
 * sidebar items to ItemContext. The type is set by whoever creates the view, as MusicLastViews
 * does for the rated, recently added and recently played entries.
 */
#region Using Directives

using global::System;
using global::System.ComponentModel.Composition;

using global::System.Collections.ObjectModel;

using global::System.Linq;

using global::Elnolin.Sdk.ViewModels;

using global::Elnolin.ViewModels;

#endregion

namespace Elnolin.Features.LastView
{
    [PartCreationPolicy(CreationPolicy.NonShared), Export]
    internal class SmartPlaylistLastView : global::Elnolin.Sdk.Features.LastView.DeferredSimpleLastView
    {
        #region Private Definitions

        private readonly MusicSmartPlaylistViewModel musicSmartPlaylistView;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public SmartPlaylistLastView(global::Elnolin.Sdk.ViewModels.IMainViewModel mainView,
            MusicSmartPlaylistViewModel musicSmartPlaylistView)
            : base(mainView)
        {
            if(musicSmartPlaylistView == null) { throw new ArgumentNullException(nameof(musicSmartPlaylistView)); }

            this.musicSmartPlaylistView = musicSmartPlaylistView;
        }
        #endregion

        #region SmartPlaylistLastView Implementation

        public SmartPlaylistType SmartPlaylistType { get; set; }

        #endregion

        #region Overrides 

        protected override void AttachLoadedEventHandler(EventHandler handler)
        {
            musicSmartPlaylistView.PlaylistsLoaded += handler;
        }

        protected override void DetachLoadedEventHandler(EventHandler handler)
        {
            musicSmartPlaylistView.PlaylistsLoaded -= handler;
        }

        /// <summary>
        /// Returns true even when no playlist matched, which leaves ItemContext null in that case.
        /// </summary>
        protected override Func<bool> LoadedFunc => () =>
        {
            //We services Only one Playlist
            this.ItemContext = FindSmartPlaylist();
            return true;
        };

        #endregion

        #region Protected Members
        protected virtual SmartPlaylistViewModel FindSmartPlaylist()
        {
            // Cast runs lazily, so items visited before a match must hold a
            // SmartPlaylistViewModel; only PlaylistType is compared, and no key is involved.
            return this.CustomItems.Select(item => item.ItemContext).Cast<SmartPlaylistViewModel>().FirstOrDefault(album => album.PlaylistType == this.SmartPlaylistType);
        }

        protected ObservableCollection<SidebarItem> CustomItems => musicSmartPlaylistView.CustomItems;

        #endregion
    }
}
