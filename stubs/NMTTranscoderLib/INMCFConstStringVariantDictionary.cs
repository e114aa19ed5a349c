// Stand-in for the NMCoFoundation COM library (imported by the NMT transcoder's type library): a
// read-only dictionary of string keys to values.
namespace NMCoFoundationLib
{
    public interface INMCFConstStringVariantDictionary
    {
        object GetValue(string key);
    }
}
