// Stand-in for the NMT transcoder COM library: the options of an item, by option id.
namespace NMTTranscoderLib
{
    public interface INMTranscoderOptions
    {
        bool IsOptionSupported(string optionId);

        object GetOption(string optionId);

        int GetOptionCount();

        string GetOptionId(int index);
    }
}
