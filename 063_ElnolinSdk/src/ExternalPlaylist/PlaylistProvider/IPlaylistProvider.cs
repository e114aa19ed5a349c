using System;
using System.Windows.Threading;

namespace Elnolin.Sdk.ExternalPlaylist.PlaylistProvider
{
	/// <summary>
	/// Source of external playlists. It is disposable, so the owner must dispose it when finished.
	/// </summary>
	public interface IPlaylistProvider : IDisposable
	{
		/// <summary>
		/// Sent if a new playlist is created in ExternalPlayList or is removed.
		/// </summary>
		event EventHandler<PlaylistChangedEventArgs> PlaylistRemoved;
		/// <summary>
		/// Raised when a playlist is added.
		/// </summary>
		event EventHandler<PlaylistChangedEventArgs> PlaylistAdded;

		/// <summary>
		/// Called initially and if all playlists are updated.
		/// </summary>
		event EventHandler<EventArgs> PlaylistUpdateCompleted;

		/// <summary>
		/// Takes the dispatcher of the context that the provider works with.
		/// </summary>
		void Initialize(Dispatcher context);

		/// <summary>
		/// Starts the provider. Stop ends it.
		/// </summary>
		void Start();
		void Stop();
	}
}
