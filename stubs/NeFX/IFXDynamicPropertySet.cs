// Stand-in for NeFX.Interop.IFXDynamicPropertySet of the maker's effects engine (NeFX, COM interop): the properties of an effect at one position (0..1) of its time.
namespace NeFX.Interop
{
    public interface IFXDynamicPropertySet
    {
        double Position { get; }

        IFXProperty GetProperty(int index);

        void SetProperty(int index, IFXProperty property);
    }
}
