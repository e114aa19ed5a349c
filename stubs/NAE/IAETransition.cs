// Stand-in for NAE.IAETransition of the maker's authoring engine (COM interop): a transition between menus and titles.
namespace NAE
{
    public interface IAETransition : IAETaskObject
    {
    }
}
