using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// A media item in a playlist: Position is its place in the playlist, from 0.
    /// </summary>
    public interface IPlaylistItem : IMediaItem
    {
        int Position { get; set; }
    }
}
