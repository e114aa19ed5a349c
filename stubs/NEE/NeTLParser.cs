// Stand-in for NEE.NeTLParser of the maker's editing engine (COM interop): writes a timeline to an XML file and reads it back.
namespace NEE
{
    public interface NeTLParser
    {
        void Timeline2XMLFile(INeTimeline timeline, string path);

        void XMLFile2Timeline(INeTimeline timeline, string path);
    }
}
