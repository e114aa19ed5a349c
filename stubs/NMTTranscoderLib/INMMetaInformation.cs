// Stand-in for the NMT transcoder COM library: the meta information of an item (key -> value).
namespace NMTTranscoderLib
{
    public interface INMMetaInformation : NMCoFoundationLib.INMCFConstStringVariantDictionary
    {
    }
}
