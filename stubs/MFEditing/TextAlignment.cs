// Stand-in for MFEditing.TextAlignment of the maker's editing engine: a text's alignment; None (-1) marks an unset one.
namespace MFEditing
{
    public enum TextAlignment
    {
        None = -1,
        Left,
        Center,
        Right,
    }
}
