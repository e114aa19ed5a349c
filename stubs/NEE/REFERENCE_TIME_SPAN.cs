// Stand-in for NEE.REFERENCE_TIME_SPAN of the maker's editing engine (COM interop): a span of timeline or media time in 100 ns units.
namespace NEE
{
    public struct REFERENCE_TIME_SPAN
    {
        public long StartTime;
        public long StopTime;
    }
}
