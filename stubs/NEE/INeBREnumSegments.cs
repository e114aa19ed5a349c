// Stand-in for NEE.INeBREnumSegments of the maker's editing engine (COM interop): an enumeration of background-rendering segments.
namespace NEE
{
    public interface INeBREnumSegments
    {
        INeBRSegment Current { get; }

        bool MoveNext();

        void Reset();
    }
}
