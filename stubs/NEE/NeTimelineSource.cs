// Stand-in for NEE.NeTimelineSource of the maker's editing engine (COM interop): the coclass interface of a timeline source.
namespace NEE
{
    public interface NeTimelineSource : INeTimelineSource
    {
    }
}
