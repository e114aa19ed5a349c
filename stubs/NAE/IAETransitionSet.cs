// Stand-in for NAE.IAETransitionSet of the maker's authoring engine (COM interop): the transitions of a project.
namespace NAE
{
    public interface IAETransitionSet : IAESet
    {
    }
}
