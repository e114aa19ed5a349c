/*
 * Exposes a playback controller with a thumbnail image and a separate default thumbnail.
 */
using System.Drawing;

namespace DorleRex.Helper
{
    public interface IAudioPlaybackController
    {
        PlaybackController Controller { get; }

        Image Thumbnail { get; }

        Image DefaultThumbnail { get; }
    }
}
