using System;
using System.Collections.Generic;
using System.Linq;
using Elnolin.Sdk.ExternalPlaylist.PlaylistProvider;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// The playlists of the other players on this computer (Windows Media Player, iTunes): one
    /// ExternalPlaylistProvider per player, made when first asked for; PlaylistUpdateCompleted
    /// tells that a player's playlists were read.
    /// </summary>
    public sealed class ExternalPlaylistManager : IDisposable
    {
        private static readonly Lazy<ExternalPlaylistManager> instance = new Lazy<ExternalPlaylistManager>(() => new ExternalPlaylistManager());

        private readonly List<ExternalPlaylistProvider> providers;

        private ExternalPlaylistManager()
        {
            providers = new List<ExternalPlaylistProvider>
            {
                new ExternalPlaylistProvider(new WMPPlaylistProvider()),
                new ExternalPlaylistProvider(new ITunesPlaylistProvider())
            };

            foreach (var provider in providers)
            {
                provider.PlaylistUpdateCompleted += (sender, e) => PlaylistUpdateCompleted?.Invoke(sender, e);
            }
        }

        public static ExternalPlaylistManager Instance
        {
            get { return instance.Value; }
        }

        public event EventHandler<EventArgs> PlaylistUpdateCompleted;

        /// <summary>
        /// The providers, one per player.
        /// </summary>
        public IEnumerable<ExternalPlaylistProvider> Providers
        {
            get { return providers.ToList(); }
        }

        public void Dispose()
        {
            foreach (var provider in providers)
            {
                provider.Dispose();
            }

            providers.Clear();
        }
    }
}
