// Stand-in for NAE.IAETextElement of the maker's authoring engine (COM interop): a text element of a menu.
namespace NAE
{
    public interface IAETextElement
    {
        _AEObjectClass Class { get; }

        string Name { get; set; }
    }
}
