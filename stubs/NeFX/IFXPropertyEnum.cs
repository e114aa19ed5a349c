// Stand-in for NeFX.Interop.IFXPropertyEnum of the maker's effects engine (NeFX, COM interop): a property holding the index of one of its choices.
namespace NeFX.Interop
{
    public interface IFXPropertyEnum : IFXProperty
    {
        int Index { get; set; }
    }
}
