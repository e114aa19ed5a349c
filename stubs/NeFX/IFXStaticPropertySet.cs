// Stand-in for NeFX.Interop.IFXStaticPropertySet of the maker's effects engine (NeFX, COM interop): the properties of an effect that do not change over time.
namespace NeFX.Interop
{
    public interface IFXStaticPropertySet
    {
        IFXProperty GetProperty(int index);

        void SetProperty(int index, IFXProperty property);
    }
}
