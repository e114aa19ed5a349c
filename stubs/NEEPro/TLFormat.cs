// Stand-in for NEEPro.TLFormat of the maker's NEEPro editing engine (COM interop): the video and audio format of an engine timeline.
namespace NEEPro
{
    public struct TLFormat
    {
        public TLVideoFormat videoFmt;
        public TLAudioFormat audioFmt;
    }
}
