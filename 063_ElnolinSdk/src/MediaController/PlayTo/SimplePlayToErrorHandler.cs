/*
 * Reports Playing as the wanted player state after any error, unconditionally.
 */
using Elnolin.Features.Playback;

namespace MediaController.PlayTo
{
    public class SimplePlayToErrorHandler : IPlayToErrorHandler
    {
        public MediaPlayerState WantedStateAfterError
        {
            get { return MediaPlayerState.Playing; }
        }
    }
}
