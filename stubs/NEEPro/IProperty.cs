// Stand-in for NEEPro.IProperty of the maker's editing engine (COM interop): one property of an effect, with its value and range.
namespace NEEPro
{
    public interface IProperty
    {
        string Name { get; }

        TLVariant Value { get; }

        TLVariant Default { get; }

        TLVariant Min { get; }

        TLVariant Max { get; }

        TLVariant Step { get; }

        IKeyframeList GetKeyframeList();
    }
}
