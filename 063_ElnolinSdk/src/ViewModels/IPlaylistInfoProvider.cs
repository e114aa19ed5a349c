/*
 * Exposes a playlist's external kind and its creation and modification dates.
 */
using System;

namespace Elnolin.Sdk.ViewModels
{
    public interface IPlaylistInfoProvider
    {
        PlaylistExternalKind PlaylistExternalKind { get; }

        DateTime CreationDate { get; }

        DateTime ModificationDate { get; }
    }
}
