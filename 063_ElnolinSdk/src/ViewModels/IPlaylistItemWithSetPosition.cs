using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// A playlist item in mh implementation which allows to set position.
    /// </summary>
    public interface IPlaylistItemWithSetPosition:IPlaylistItem
    {
        /// <summary>Sets the new position.</summary>
        /// <param name="newPosition">The new position.</param>
        void SetPosition(int newPosition);
    }
}
