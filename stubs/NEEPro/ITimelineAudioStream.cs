// Stand-in for NEEPro.ITimelineAudioStream of the maker's editing engine (COM interop): the audio stream of a timeline, which holds its audio tracks.
namespace NEEPro
{
    public interface ITimelineAudioStream
    {
        ITimelineComposition GetComposition();

        TLAudioFormat GetMediaType();

        void SetMediaType(TLAudioFormat format);
    }
}
