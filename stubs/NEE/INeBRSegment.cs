// Stand-in for NEE.INeBRSegment of the maker's editing engine (COM interop): one segment of background rendering, in 100 ns units.
namespace NEE
{
    public interface INeBRSegment
    {
        NBR_STATE RenderingState { get; }

        long StartTime { get; }

        long EndTime { get; }

        long RenderingPosition { get; }
    }
}
