using Elnolin.Features.Playback;

namespace Elnolin.Helper
{
    /// <summary>
    /// Plays videos locally or on a play-to device (by its player factory), counting each item
    /// played long enough as played.
    /// </summary>
    public class VideoPlaybackController : PlaybackControllerWithPlayCount
    {
        public VideoPlaybackController(string name, PlayerRenderingMode mode)
            : base(new PlayerFactory(), mode)
        {
            this.Name = name;
        }

        public VideoPlaybackController(string name, IPlayerFactory playerFactory, PlayerRenderingMode mode)
            : base(playerFactory, mode)
        {
            this.Name = name;
        }

        protected override bool IsVideoController
        {
            get { return true; }
        }
    }
}
