// Stand-in for NEEPro.ITimelineObject of the maker's editing engine (COM interop): a clip on a track: a part of a source file placed at a time.
namespace NEEPro
{
    public interface ITimelineObject
    {
        string Path { get; set; }

        ulong StartTime { get; }

        ulong Duration { get; }

        TLObjectProperty Property { get; }

        uint SrcStreamIndex { get; set; }
    }
}
