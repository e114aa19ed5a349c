// Stand-in for NEEPro.ProjectInfo of the maker's editing engine (COM interop): what the engine read from a saved project: the application that saved it, its version and (for motion tracker projects of this or an older version) the timeline.
namespace NEEPro
{
    public struct ProjectInfo
    {
        public TLAppType appType;
        public string versionString;
        public ITimeline timeline;
    }
}
