// Stand-in for NAE.IAESet of the maker's authoring engine (COM interop): an ordered set of authoring objects (titles, menus, transitions, elements of a menu).
namespace NAE
{
    public interface IAESet
    {
        uint ItemsCount { get; }

        object GetItem(uint index);

        void AddItem(uint index, object item);
    }
}
