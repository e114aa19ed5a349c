// Stand-in for NeFX.Interop.IFXPropertyConfig of the maker's effects engine (NeFX, COM interop): the property configuration of an effect.
namespace NeFX.Interop
{
    public interface IFXPropertyConfig
    {
        IFXStaticPropertySet StaticPropertySet { get; }
    }
}
