/*
 * A disposable playlist view model for an external source, tagged with a source category and an
 * auto-playlist flag.
 */
using System.Collections.Generic;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.ExternalPlaylist.PlaylistProvider;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.ExternalPlaylist
{
	public interface IExternalPlaylistViewModel : IPlaylistViewModel, System.IDisposable
	{
		ExternalPlaylistCategory Category { get; }

		bool IsAutoPlaylist { get; }

		IList<IExternalPlaylistItemViewModel> ExternalPlaylistItems { get; }
		/// <summary>
		/// Takes items in chunks; isLastChunk defaults to false when omitted.
		/// </summary>
		void Update(IList<IExternalPlaylistItemViewModel> source, bool isLastChunk = false);
	}
}
