using Ellemex.Framework.SmmBasics;
using Elnolin.Sdk.ExternalPlaylist.PlaylistProvider;

namespace Elnolin.Sdk.ExternalPlaylist
{
    /// <summary>
    /// A library task of an external playlist provider: Category names the player it works for, so
    /// that each provider handles only its own tasks.
    /// </summary>
    public abstract class ExternalPlaylistTask : Task
    {
        protected ExternalPlaylistTask(TaskPriority priority)
            : base(priority)
        {
        }

        public abstract ExternalPlaylistCategory Category { get; }
    }
}
