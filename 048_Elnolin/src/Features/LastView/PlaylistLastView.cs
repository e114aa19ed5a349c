/*
 * Restores a last view that reopens one normal playlist, identified by a numeric key stored in the
 * view's Configuration dictionary. TrySelectView accepts only configurations that carry that key,
 * copies it into Configuration and then defers to the base selection. The loaded-event overrides
 * tie the deferred base class to the playlist manager's Initialized event. LoadedFunc searches the
 * manager's custom sidebar items for the matching playlist and sets ItemContext only when it finds
 * one.
 */
#region Using Directives

using global::System;
using global::System.ComponentModel.Composition;

using global::System.Linq;

using global::Elnolin.Sdk.Features.LastView;
using global::Elnolin.Sdk.ViewModels;

using global::Elnolin.ViewModels;

#endregion

namespace Elnolin.Features.LastView
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(PlaylistLastView.ContractName, typeof(ILastView))]
    [Export(PlaylistLastView.ContractName, typeof(IKeyedLastView))]
    internal class PlaylistLastView : DeferredSimpleLastView, IKeyedLastView
    {
        #region Public Constants

        public const string ContractName = "Music.Playlist";

        #endregion

        #region Private Fields

        private const string KeyKey = "key";

        private readonly PlaylistManager playlistManager;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public PlaylistLastView(IMainViewModel mainView, PlaylistManager playlistManager)
            : base(mainView)
        {
            if(playlistManager == null) { throw new ArgumentNullException(nameof(playlistManager)); }

            this.playlistManager = playlistManager;

            this.Name = PlaylistLastView.ContractName;
            this.ViewMode = "MainViewMode.PlaylistEdit";
        }

        #endregion

        #region PlaylistLastView Implementation

        public long Key
        {
            // Yields -1 when no key is stored; otherwise the stored object is unboxed, so it must
            // be a boxed long or the getter throws InvalidCastException.
            get => !this.Configuration.ContainsKey(KeyKey) ? -1L : (long)this.Configuration[KeyKey]; 
            
            set => this.Configuration[KeyKey] = value;
        }

        public override bool TrySelectView(global::System.Collections.Generic.IDictionary<string, object> configuration)
        {
            // Without a key there is no playlist to reopen, so selection is refused before the
            // base is consulted.
            if(configuration == null || !configuration.ContainsKey(KeyKey))
            {
                return false;
            }

            // Copied before the base call so that Key already reports the requested playlist while
            // the base selection runs.
            this.Configuration[KeyKey] = configuration[KeyKey];
            return base.TrySelectView(configuration);
        }

        #endregion

        #region Overrides

        protected override void AttachLoadedEventHandler(global::System.EventHandler handler)
        {
            playlistManager.Initialized += handler;
        }

        protected override void DetachLoadedEventHandler(global::System.EventHandler handler)
        {
            playlistManager.Initialized -= handler;
        }

        protected override Func<bool> LoadedFunc
        {
            get
            {
                return () =>
                {
                    // Example: with Key 42, only a LibraryPlaylistViewModel of kind NormalPlaylist
                    // whose PlaylistKey is 42 matches; OfType skips item contexts of any other
                    // type.
                    var item = playlistManager.CustomItems.Select(context => context.ItemContext)
                        .OfType<LibraryPlaylistViewModel>().FirstOrDefault(x => x.PlaylistKind == Sdk.ViewModels.PlaylistKind.NormalPlaylist && x.PlaylistKey == this.Key);

                    // Returning false leaves ItemContext unchanged when the playlist is not
                    // present.
                    if (item == null) { return false; }

                    this.ItemContext = item;

                    return true;
                };
            }
        }
        #endregion
    }
}
