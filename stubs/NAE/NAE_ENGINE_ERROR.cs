// Stand-in for NAE.NAE_ENGINE_ERROR of the maker's NAE authoring engine (COM interop): an engine error code. The hub (048 BurnService)
// only passes it on and names no member, so it carries none here.
namespace NAE
{
    public enum NAE_ENGINE_ERROR
    {
    }
}
