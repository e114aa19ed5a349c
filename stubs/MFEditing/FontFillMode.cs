// Stand-in for MFEditing.FontFillMode of the maker's editing engine: how a text's face, shadow or outline is filled.
namespace MFEditing
{
    public enum FontFillMode
    {
        Pure,
        Gradient,
        Texture
    }
}
