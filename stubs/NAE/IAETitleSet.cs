// Stand-in for NAE.IAETitleSet of the maker's authoring engine (COM interop): the titles of a project.
namespace NAE
{
    public interface IAETitleSet : IAESet
    {
    }
}
