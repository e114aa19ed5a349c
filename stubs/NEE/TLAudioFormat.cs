// Stand-in for NEE.TLAudioFormat of the maker's editing engine (COM interop): a timeline group's audio format.
namespace NEE
{
    public struct TLAudioFormat
    {
        public int BitsPerSample;
        public TLAudioChannels Channels;
        public int SamplesPerSecond;
    }
}
