namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Extensions to playlist object in player view model for properties
    /// that are available only in MainViewModel
    /// </summary>
    public interface IPlaylistExtension
    {
        /// <summary>
        /// Checks if item is the one being played
        /// </summary>
        /// <value><c>true</c> if this is the one played, otherwise, <c>false</c>.</value>
        bool IsPlaying { get; set; }

        /// <summary>
        /// Checks if item is currently selected and is in player mode
        /// </summary>
        /// <value><c>true</c> if this item is active; otherwise, <c>false</c>.</value>
        bool IsActive { get; set; }
    }
}
