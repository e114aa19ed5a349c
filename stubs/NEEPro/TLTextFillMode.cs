// Stand-in for NEEPro.TLTextFillMode of the maker's NEEPro editing engine (COM interop): how a text effect fills its body, outline or shadow.
namespace NEEPro
{
    public enum TLTextFillMode
    {
        Pure,
        Gradient,
        Texture,
    }
}
