// Stand-in for NAE._AEEventCode of the maker's NAE authoring engine (COM interop): the code of an engine event. The hub (048 BurnService)
// only passes it on and names no member, so it carries none here.
namespace NAE
{
    public enum _AEEventCode
    {
    }
}
