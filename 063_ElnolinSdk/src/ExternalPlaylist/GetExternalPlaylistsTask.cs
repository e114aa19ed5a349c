using System.Collections.Generic;
using Ellemex.Framework.SmmBasics;

namespace Elnolin.Sdk.ExternalPlaylist
{
    /// <summary>
    /// Lists the playlists of a player, one per chunk, until GetNextPlaylist returns null. The
    /// provider reads Playlists once the task has completed.
    /// </summary>
    public abstract class GetExternalPlaylistsTask : ExternalPlaylistTask
    {
        private readonly List<IExternalPlaylistViewModel> playlists = new List<IExternalPlaylistViewModel>();

        protected GetExternalPlaylistsTask()
            : base(TaskPriority.ParseMetadata)
        {
        }

        public IEnumerable<IExternalPlaylistViewModel> Playlists
        {
            get { return playlists; }
        }

        protected abstract IExternalPlaylistViewModel GetNextPlaylist();

        protected override bool ProcessChunk()
        {
            var playlist = GetNextPlaylist();
            if (playlist == null)
            {
                return false;
            }

            playlists.Add(playlist);
            return true;
        }
    }
}
