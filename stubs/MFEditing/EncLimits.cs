// Stand-in for MFEditing.EncLimits of the maker's editing engine: one hardware encoder's limits, as the engine reports them.
namespace MFEditing
{
    public struct EncLimits
    {
        public long luid;
        public int codecID;
        public int bActiveMFT;
        public int bSupport;
        public long MaxWidth;
        public long MaxHeight;
        public long MinWidth;
        public long MinHeight;
        public long ResolutionStep;
        public uint Max_frameRate_numerator;
        public uint Max_frameRate_denomerator;
    }
}
