/*
 * An external playlist entry that can be compared for equality, ordered, and updated from another
 * entry.
 */
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.ViewModels;
using System;

namespace Elnolin.Sdk.ExternalPlaylist
{
	public interface IExternalPlaylistItemViewModel : IPlaylistItemWithSetPosition, IPlaylistItem, IMediaItem, IMediaItemBase, IEquatable<IExternalPlaylistItemViewModel>, IComparable, IComparable<IExternalPlaylistItemViewModel>
	{
		void Update(IExternalPlaylistItemViewModel other);
	}
}
