using Elnolin.Features.Playback;

namespace Elnolin.Helper
{
    /// <summary>
    /// Plays music (songs one after the other) locally or on a play-to device (by its player factory), counting each item
    /// played long enough as played.
    /// </summary>
    public class AudioPlaybackController : PlaybackControllerWithPlayCount
    {
        public AudioPlaybackController(string name)
            : base(new PlayerFactory(), PlayerRenderingMode.Undefined)
        {
            this.Name = name;
        }

        public AudioPlaybackController(string name, IPlayerFactory playerFactory, PlayerRenderingMode mode)
            : base(playerFactory, mode)
        {
            this.Name = name;
        }

        /// <summary>
        /// True when the songs come from a playlist (not from the library views).
        /// </summary>
        public bool IsPlaylist { get; set; }

        protected override bool IsVideoController
        {
            get { return false; }
        }
    }
}
