/*
 * Lays out current, minimum, maximum and Special values as four consecutive ints; Pack = 1 leaves
 * no padding, giving 16 bytes for marshalling.
 */
using System.Runtime.InteropServices;

namespace SelleVan
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IntRangeMessage
    {
        public int Current;
        public int Min;
        public int Max;
        public int Special;
    }
}
