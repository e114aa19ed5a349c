// Stand-in for MFEditing.IAudioLevelEvent of the maker's editing engine (COM interop): the callback through which the player reports audio levels.
namespace MFEditing
{
    public interface IAudioLevelEvent
    {
        void OnAudioLevel(long pts, uint channelCount, float peakLeft, float peakRight, float rmsLeft, float rmsRight);
    }
}
