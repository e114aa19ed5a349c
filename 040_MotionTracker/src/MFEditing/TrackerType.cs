/*
 * Tracking modes as integers 0 through 7, where several names share one value so that older and
 * newer names select the same mode.
 */
using System.Runtime.CompilerServices;

namespace MFEditing
{
    public enum TrackerType : int
    {
        SingleObjectTracker         = 0,
        SingleObjectReverseTracker  = 1,
        SingleObjectBidirectionTracker = 2,
        SingleStepTracker           = 3,
        SingleStepReverseTracker    = 4,
        FaceTracker                 = 5,
        FaceTrackerMultiThreadV1    = 6,
        FaceTrack                   = FaceTracker,
        Track_Forward = SingleObjectTracker,
        Track_Backward = SingleObjectReverseTracker,
        Track_Both = SingleObjectBidirectionTracker,
        Track_Forward_One_Frame = SingleStepTracker,
        Track_Backward_One_Frame = SingleStepReverseTracker,
        DetectionTracker = FaceTracker,
        /// <summary>
        /// Needs its explicit 7: after the alias on the line above (5), an implicit value would be
        /// 6 and collide with FaceTrackerMultiThreadV1.
        /// </summary>
        Track_Without_Perspective = 7,
    }
}
