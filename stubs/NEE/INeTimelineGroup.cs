// Stand-in for NEE.INeTimelineGroup of the maker's editing engine (COM interop): one group (video or audio) of a timeline and its output format.
namespace NEE
{
    public interface INeTimelineGroup
    {
        TLGroupType Type { get; }

        TLOutputFormat OutputFormat { get; set; }
    }
}
