// Stand-in for MFEditing.EncLimits of the maker's editing engine: one encoder's limits, as the engine reports them
// for a device (its LUID; 0 is the software encoder) and a codec (its id, as GetCodecID gives it).
using System;

namespace MFEditing
{
    public struct EncLimits
    {
        public ulong luid;
        public Guid codecID;
        public int bActiveMFT;
        public int bSupport;
        public uint MaxWidth;
        public uint MaxHeight;
        public uint MinWidth;
        public uint MinHeight;
        public uint ResolutionStep;
        public uint Max_frameRate_numerator;
        public uint Max_frameRate_denomerator;
    }
}
