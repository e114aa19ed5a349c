// Stand-in for NEEPro.TLTimeSpan of the maker's NEEPro editing engine (COM interop): a span of a timeline or of a media file, in 100 ns units.
namespace NEEPro
{
    public struct TLTimeSpan
    {
        public ulong start;
        public ulong end;
    }
}
