using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan.Editing.Internal;

namespace SelleVan.Editing.Extensions
{
    /// <summary>
    /// Thin wrappers that send a track operation to the TrackHelper overload for the track's
    /// concrete type.
    /// </summary>
    public static class TrackExtensions
    {
        /// <summary>
        /// Overwrite shift items(if there is not empty item, source will be split)
        /// </summary>
        /// <param name="track">The track to shift</param>
        /// <param name="startTime">The start time to split item</param>
        /// <param name="shiftOffset">The offset to shift, positive will backward, negative will forward</param>
        public static void OverwriteShift(this Track track, long startTime, long shiftOffset)
        {
            TrackHelper.OverwriteShift(track, startTime, shiftOffset);
        }

        /// <summary>
        /// Apply transition to track
        /// </summary>
        /// <param name="track">The track to shift</param>
        /// <param name="type">The type used to apply transition</param>
        /// <param name="transitionItem">The item will be applied</param>
        public static void ApplyTransition(this Track track, ApplyTransitionType type, TransitionItem transitionItem)
        {
            // Tracks that are neither video nor audio tracks get no transition.
            if (track is VideoTrack)
            {
                TrackHelper.ApplyTransition(track as VideoTrack, type, transitionItem);
            }
            else if (track is AudioTrack)
            {
                TrackHelper.ApplyTransition(track as AudioTrack, type, transitionItem);
            }
        }

        /// <summary>
        /// Shift track and handle grouped pips
        /// </summary>
        /// <param name="track">The track to shift</param>
        /// <param name="shiftStartTime">Timeline position to start the shift</param>
        /// <param name="shiftOffset">The amount of time the items are shifted. This can be negative in which case the items are shifted to left</param>
        public static void ShiftWithGroupedPiPs(this Track track, long shiftStartTime, long shiftOffset)
        {
            // A zero offset or a null track does nothing.
            if ( track != null
            && shiftOffset != 0)
            {
                // Only video tracks carry grouped picture-in-picture items. Other tracks use a
                // plain shift.
                if (track is VideoTrack)
                {
                    TrackHelper.ShiftWithGroupedPiPs(track as VideoTrack, shiftStartTime, shiftOffset);
                }
                else
                {
                    track.Shift(shiftStartTime, shiftOffset);
                }
            }
        }
    
    }

}
