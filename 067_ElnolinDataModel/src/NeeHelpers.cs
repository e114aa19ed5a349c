using System;
using NEE;

namespace Elnolin.DataModel
{
    /// <summary>
    /// Builds engine time spans (100 ns units) from start and stop times.
    /// </summary>
    public static class NeeHelpers
    {
        public static REFERENCE_TIME_SPAN ToReferenceTimeSpan(long start, long stop)
        {
            return new REFERENCE_TIME_SPAN { StartTime = start, StopTime = stop };
        }

        public static REFERENCE_TIME_SPAN ToReferenceTimeSpan(this TimeSpan start, TimeSpan stop)
        {
            return ToReferenceTimeSpan(start.Ticks, stop.Ticks);
        }
    }
}
