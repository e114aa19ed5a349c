// Stand-in for NEE.NeTimelineTransitionClass of the maker's editing engine (COM interop): a transition held in memory.
using System;

namespace NEE
{
    public class NeTimelineTransitionClass : NeTimelineTransition
    {
        public Guid GUID { get; set; }

        public REFERENCE_TIME_SPAN TimelineTime { get; set; }
    }
}
