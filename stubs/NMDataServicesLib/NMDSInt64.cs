// Stand-in for the struct NMDSInt64 of NMDataServicesLib (the data-services engine): a 64-bit
// value as two 32-bit halves.
namespace NMDataServicesLib
{
    public struct NMDSInt64
    {
        public int lHigh;
        public int lLow;

        public NMDSInt64(long value)
        {
            lHigh = (int)(value >> 32);
            lLow = (int)(value & 0xFFFFFFFF);
        }
    }
}
