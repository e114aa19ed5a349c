// Stand-in for NEEPro.ITextEffect of the maker's editing engine (COM interop): the text, font and look of a text effect.
namespace NEEPro
{
    public interface ITextEffect
    {
        TLTextEngineParams Params { get; set; }

        string GetText();

        void SetText(string text);

        string GetFont();

        void SetFont(string fontFamily);

        void SetAutoWrap(bool autoWrap);

        void SetSourceSize(uint width, uint height);

        System.IntPtr GetCharacterLayout(ref int dataSize, ref int count);
    }
}
