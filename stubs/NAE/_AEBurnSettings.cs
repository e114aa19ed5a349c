// Stand-in for NAE._AEBurnSettings of the maker's NAE authoring engine (COM interop): the burn settings handed to the engine. The hub (048 BurnService)
// only passes it on and names no member, so it carries none here.
namespace NAE
{
    public struct _AEBurnSettings
    {
    }
}
