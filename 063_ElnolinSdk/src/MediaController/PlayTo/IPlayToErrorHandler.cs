/*
 * Tells which player state to reach after an error.
 */
using Elnolin.Features.Playback;

namespace MediaController.PlayTo
{
    public interface IPlayToErrorHandler
    {
        MediaPlayerState WantedStateAfterError { get; }
    }
}
