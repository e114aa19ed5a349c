// Stand-in for NEEPro.IPropertySet of the maker's editing engine (COM interop): a set of named engine properties of an object, stream or effect.
namespace NEEPro
{
    public interface IPropertySet
    {
        uint Count { get; }

        IProperty GetProperty(uint index);
    }
}
