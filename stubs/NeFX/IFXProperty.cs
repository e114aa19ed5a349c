// Stand-in for NeFX.Interop.IFXProperty of the maker's effects engine (NeFX, COM interop): one effect property (the base of the typed properties).
namespace NeFX.Interop
{
    public interface IFXProperty
    {
    }
}
