// Stand-in for NeFX.Interop.IFXPropertyDouble of the maker's effects engine (NeFX, COM interop): a property holding a double.
namespace NeFX.Interop
{
    public interface IFXPropertyDouble : IFXProperty
    {
        double Value { get; set; }
    }
}
