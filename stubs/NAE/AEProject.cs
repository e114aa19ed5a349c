// Stand-in for NAE.AEProject of the maker's authoring engine (COM interop): the coclass interface of a disc project.
namespace NAE
{
    public interface AEProject : IAEProject
    {
    }
}
