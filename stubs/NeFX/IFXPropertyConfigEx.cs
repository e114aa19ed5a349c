// Stand-in for NeFX.Interop.IFXPropertyConfigEx of the maker's effects engine (NeFX, COM interop): the property configuration of an effect with its keyframes.
namespace NeFX.Interop
{
    public interface IFXPropertyConfigEx : IFXPropertyConfig
    {
        IFXDynamicPropertyManager DynamicPropertyManager { get; }
    }
}
