// Stand-in for NEEPro.IEffectCategory of the maker's editing engine (COM interop): a node of the effect catalogue; a leaf holds one effect.
namespace NEEPro
{
    public interface IEffectCategory
    {
        string Name { get; }

        uint ChildCount { get; }

        bool IsLeaf();

        IEffectCategory GetChild(uint index);

        IEffectInfo GetEffectInfo();
    }
}
