// Stand-in for NAE.AETitle of the maker's authoring engine (COM interop): the coclass interface of a title.
namespace NAE
{
    public interface AETitle : IAETitle
    {
    }
}
