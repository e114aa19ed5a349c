// Stand-in for NEE.NeMemoryControlCenterClass of the maker's editing engine (a COM filter), which can't be had: the memory control centre. It keeps the memory the program leaves
// to the engine and reports it back as available.
using System;

namespace NEE
{
    public class NeMemoryControlCenterClass : INeMemoryControl
    {
        private int remainMegabytes;

        public void SetRemainMemorySize(int megabytes, out int availableMegabytes)
        {
            remainMegabytes = megabytes;
            availableMegabytes = remainMegabytes;
        }

        public void AdjustThresholdByTimeLine(NeTimeline timeline)
        {
            if (timeline == null)
                throw new ArgumentNullException("timeline");
        }
    }
}
