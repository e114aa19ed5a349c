// Stand-in for NeFX.Interop.IFXPropertyLong of the maker's effects engine (NeFX, COM interop): a property holding a whole number.
namespace NeFX.Interop
{
    public interface IFXPropertyLong : IFXProperty
    {
        int Value { get; set; }
    }
}
