// Stand-in for NEEPro.IEffectInfo of the maker's editing engine (COM interop): the name and id of one effect plug-in.
namespace NEEPro
{
    public interface IEffectInfo
    {
        string Name { get; }

        string GUID { get; }
    }
}
