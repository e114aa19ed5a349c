using Elnolin.Features.Playback;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The playback error a playback screen shows over the video (its LastError; null while there is none).
    /// </summary>
    public class ErrorViewModel : ViewModelBase
    {
        public ErrorViewModel(PlaybackFailedEventArgs error)
        {
            Error = error.PlaybackError;
            FileName = error.FileName;
        }

        public PlaybackError Error { get; private set; }

        /// <summary>
        /// The file that failed; empty when the error concerns the current item.
        /// </summary>
        public string FileName { get; private set; }
    }
}
