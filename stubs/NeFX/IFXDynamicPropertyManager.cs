// Stand-in for NeFX.Interop.IFXDynamicPropertyManager of the maker's effects engine (NeFX, COM interop): the dynamic property sets (keyframes) of an effect.
namespace NeFX.Interop
{
    public interface IFXDynamicPropertyManager
    {
        uint DynamicPropertySetCount { get; }

        IFXDynamicPropertySet GetDynamicPropertySet(uint index);

        IFXDynamicPropertySet CreateDynamicPropertySet(double position);
    }
}
