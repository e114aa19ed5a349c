// Stand-in for NEE.INeBackgroundRendering of the maker's editing engine (COM interop): the background renderer of a timeline's segments: its settings, start and stop, its segments and
// re-rendering a region.
namespace NEE
{
    public interface INeBackgroundRendering
    {
        NBR_CODEC Codec { get; set; }

        string MainFolder { get; set; }

        string SubFolder { get; set; }

        uint LimitMegas { get; set; }

        tagSIZE Resolution { get; set; }

        int Sensitivity { get; set; }

        NBR_MODE Mode { get; set; }

        INeBREnumSegments EnumSegments { get; }

        void Start(int flags);

        void Stop();

        void RedoRegion(long start, long stop);
    }
}
