// Stand-in for NAE.IAEMenu of the maker's authoring engine (COM interop): a menu: its elements and task settings.
namespace NAE
{
    public interface IAEMenu : IAESet, IAETaskObject
    {
    }
}
