// Stand-in for the struct NMDSTimeStamp of NMDataServicesLib (the data-services engine): a time
// as a Windows file time (100 ns since 1601, UTC) in two 32-bit halves.
using System;

namespace NMDataServicesLib
{
    public struct NMDSTimeStamp
    {
        public int lHigh;
        public int lLow;

        public NMDSTimeStamp(DateTime utcTime)
        {
            long fileTime = utcTime.ToFileTimeUtc();
            lHigh = (int)(fileTime >> 32);
            lLow = (int)(fileTime & 0xFFFFFFFF);
        }
    }
}
