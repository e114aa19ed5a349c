// Stand-in for NAE.IAEMenuSet of the maker's authoring engine (COM interop): the menus of a project.
namespace NAE
{
    public interface IAEMenuSet : IAESet
    {
    }
}
