// Stand-in for NAE._AEEventData of the maker's NAE authoring engine (COM interop): the data of an engine event. The hub (048 BurnService)
// only passes it on and names no member, so it carries none here.
namespace NAE
{
    public struct _AEEventData
    {
    }
}
