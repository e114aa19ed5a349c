// Stand-in for NAE.IAEIntroVideo of the maker's authoring engine (COM interop): the intro video of a disc.
namespace NAE
{
    public interface IAEIntroVideo : IAETaskObject
    {
    }
}
