// Stand-in for NFX.FXPropertyLongClass of the maker's effects engine (NeFX): a whole-number property held in memory.
using NeFX.Interop;

namespace NFX
{
    public class FXPropertyLongClass : IFXPropertyLong
    {
        public int Value { get; set; }
    }
}
