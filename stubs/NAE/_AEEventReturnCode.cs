// Stand-in for NAE._AEEventReturnCode of the maker's NAE authoring engine (COM interop): the answer to an engine event. The hub (048 BurnService)
// only passes it on and names no member, so it carries none here.
namespace NAE
{
    public enum _AEEventReturnCode
    {
    }
}
