using SelleVan.Common;

namespace SelleVan.EditingUI
{
    /// <summary>
    /// The editing preview's playback. The preview renderer of the video editor is not among the
    /// parts, so nothing starts playback here: State stays Stopped and Pause has nothing to stop.
    /// </summary>
    public class PlaybackController
    {
        public PlaybackController()
        {
            State = PlaybackState.Stopped;
        }

        public PlaybackState State { get; private set; }

        public void Pause()
        {
            if (State == PlaybackState.Running)
                State = PlaybackState.Paused;
        }
    }
}
