// Stand-in for NEE.NeTimelineTransition of the maker's editing engine (COM interop): a transition on a timeline source: the effect id and the time it covers.
using System;

namespace NEE
{
    public interface NeTimelineTransition
    {
        Guid GUID { get; set; }

        REFERENCE_TIME_SPAN TimelineTime { get; set; }
    }
}
