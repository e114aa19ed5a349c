// Stand-in for NEE.NeTimelineEffect of the maker's editing engine (COM interop): the coclass interface of a timeline effect: its id, priority and the time it covers.
using System;

namespace NEE
{
    public interface NeTimelineEffect : INeTimelineEffect
    {
        Guid GUID { get; set; }

        int Priority { get; set; }

        REFERENCE_TIME_SPAN TimelineTime { get; set; }
    }
}
