// Stand-in for NEEPro.TLAudioFormat of the maker's NEEPro editing engine (COM interop): the audio format of an engine timeline.
namespace NEEPro
{
    public struct TLAudioFormat
    {
        public uint samplingRate;
        public uint channels;
        public uint avgBytesPreSec;
    }
}
