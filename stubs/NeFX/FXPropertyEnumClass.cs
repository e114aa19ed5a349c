// Stand-in for NFX.FXPropertyEnumClass of the maker's effects engine (NeFX): a choice property held in memory.
using NeFX.Interop;

namespace NFX
{
    public class FXPropertyEnumClass : IFXPropertyEnum
    {
        public int Index { get; set; }
    }
}
