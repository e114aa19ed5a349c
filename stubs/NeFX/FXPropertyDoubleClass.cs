// Stand-in for NFX.FXPropertyDoubleClass of the maker's effects engine (NeFX): a double property held in memory.
using NeFX.Interop;

namespace NFX
{
    public class FXPropertyDoubleClass : IFXPropertyDouble
    {
        public double Value { get; set; }
    }
}
