// Stand-in for the Blu-ray item selector of the native playback component (NMPlaybackComponentLib):
// before a Blu-ray playback starts, it names the title, angle and audio stream to play.
namespace NMPlaybackComponentLib
{
    public interface INMPCBDItemSelector
    {
        int SelectTitle { get; set; }

        int SelectAngle { get; set; }

        int SelectAudioStream { get; set; }
    }
}
