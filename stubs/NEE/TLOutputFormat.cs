// Stand-in for NEE.TLOutputFormat of the maker's editing engine (COM interop): the output format of a timeline group.
namespace NEE
{
    public struct TLOutputFormat
    {
        public TLGroupType Type;
        public TLVideoFormat VideoFormat;
        public TLAudioFormat AudioFormat;
    }
}
